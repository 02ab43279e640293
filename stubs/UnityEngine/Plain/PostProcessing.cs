// Stand-in for Unity's Post-processing Stack v2 (UnityEngine.Rendering.PostProcessing): profiles, volumes and effect
// settings keep their values; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter { value = 10f };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        private PostProcessProfile m_InternalProfile;

        public PostProcessProfile sharedProfile;
        public float weight = 1f;
        public float priority;

        // Like Renderer.material: the first read gives this volume its own copy of the shared profile.
        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        foreach (PostProcessEffectSettings item in sharedProfile.settings)
                        {
                            m_InternalProfile.settings.Add(Instantiate(item));
                        }
                    }
                }
                return m_InternalProfile;
            }
            set { m_InternalProfile = value; }
        }

        internal PostProcessProfile profileRef
        {
            get { return m_InternalProfile != null ? m_InternalProfile : sharedProfile; }
        }
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
    }

    public sealed class PostProcessManager
    {
        private static PostProcessManager s_Instance;

        public static PostProcessManager instance
        {
            get { return s_Instance ?? (s_Instance = new PostProcessManager()); }
        }

        // The volume's object is not saved with the scene, so it outlives scene loads.
        public PostProcessVolume QuickVolume(int layer, float priority, params PostProcessEffectSettings[] settings)
        {
            GameObject gameObject = new GameObject("Quick Volume");
            gameObject.layer = layer;
            Object.DontDestroyOnLoad(gameObject);
            PostProcessVolume volume = gameObject.AddComponent<PostProcessVolume>();
            volume.priority = priority;
            volume.profile.settings.AddRange(settings);
            return volume;
        }
    }

    public static class RuntimeUtilities
    {
        public static void DestroyVolume(PostProcessVolume volume, bool destroyProfile, bool destroyGameObject = false)
        {
            if (volume == null)
            {
                return;
            }
            if (destroyProfile)
            {
                Object.Destroy(volume.profileRef);
            }
            GameObject gameObject = volume.gameObject;
            Object.Destroy(volume);
            if (destroyGameObject)
            {
                Object.Destroy(gameObject);
            }
        }
    }
}
