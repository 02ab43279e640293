// Stand-in for Unity's audio (UnityEngine, UnityEngine.Audio): sources, clips and mixers keep their settings and
// play silently; a source reports playing until Stop or, unless looping, until its clip's length has passed.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private float m_SpatialBlend;
        private bool m_Playing;
        private bool m_Paused;
        private float m_Position;
        private float m_Since;
        private float m_OneShotEnd = float.NegativeInfinity;

        public AudioClip clip;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;

        private static float Now
        {
            get { return Time.realtimeSinceStartup; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Rebase();
                m_Pitch = Mathf.Clamp(value, -3f, 3f);
            }
        }

        public bool isPlaying
        {
            get
            {
                Settle();
                return isActiveAndEnabled && (Now < m_OneShotEnd || (m_Playing && !m_Paused && clip != null));
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Settle();
            if (m_Playing && !m_Paused)
            {
                m_Position = 0f;
            }
            m_Since = Now;
            m_Paused = false;
            m_Playing = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            float end = Now + clip.length / System.Math.Max(System.Math.Abs(m_Pitch), 0.01f);
            m_OneShotEnd = System.Math.Max(m_OneShotEnd, end);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Position = 0f;
            m_OneShotEnd = float.NegativeInfinity;
        }

        // A clip that is not looping ends by itself once its length has passed; time goes back to 0.
        private void Settle()
        {
            if (m_Playing && !m_Paused && !loop && (clip == null || Position() >= clip.length))
            {
                m_Playing = false;
                m_Position = 0f;
            }
        }

        private float Position()
        {
            return m_Playing && !m_Paused ? m_Position + (Now - m_Since) * System.Math.Abs(m_Pitch) : m_Position;
        }

        private void Rebase()
        {
            m_Position = Position();
            m_Since = Now;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
