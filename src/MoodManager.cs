/*
 * Blends the scene's mood: ambient light, chosen lights and post-processing, as a stack of timed
 * overrides that scripted actions add and end by id. Instance() creates the manager on first use.
 * Overrides are kept in ascending priority (equal priorities in the order added) and layered in that
 * order over the scene's own values, each by its blend weight, so the last one at full weight wins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class MoodManager : MonoBehaviour
{
    [System.Serializable]
    public class PerLightMoodSettings
    {
        public string lightParameterName;
        public Color color = Color.white;
        public float intensity = 1.0f;
    }

    [System.Serializable]
    public class GlobalMoodSettings
    {
        public string overrideID;
        public int priority;
        [Tooltip("Seconds the mood holds after blending in; 0 holds it until ended by id.")]
        public float duration;
        public float blendInTime = 1.0f;
        public float blendOutTime = 1.0f;

        public Color ambientColor = Color.white;

        public PostProcessProfile postProfile;

        public List<PerLightMoodSettings> perLightSettings;
    }

    public class GlobalMoodOverrideInstance
    {
        public GlobalMoodSettings settings;
        public List<Light> lights;
        // Blend-in, hold and blend-out time still to run (infinite while held until ended); gone at <= 0.
        public float overrideTimeLeft;
        public float weight;
        public PostProcessVolume volume;
    }

    struct LightState
    {
        public Color color;
        public float intensity;
    }

    // Post-process volumes of moods go on the same layer as AO_PostProcessOverride's.
    const int POST_LAYER = 12;

    static MoodManager instance;

    List<GlobalMoodOverrideInstance> overrides = new List<GlobalMoodOverrideInstance>();
    Dictionary<Light, LightState> baseLights = new Dictionary<Light, LightState>();
    Color baseAmbient;

    public static MoodManager Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<MoodManager>();
            if (!instance)
            {
                instance = new GameObject("MoodManager").AddComponent<MoodManager>();
            }
        }
        return instance;
    }

    // lights lines up with settings.perLightSettings; an entry is null where the light was not found.
    public GlobalMoodOverrideInstance AddMoodOverride(GlobalMoodSettings settings, List<Light> lights)
    {
        if (overrides.Count == 0)
        {
            baseAmbient = RenderSettings.ambientLight;
        }

        GlobalMoodOverrideInstance inst = new GlobalMoodOverrideInstance();
        inst.settings = settings;
        inst.lights = lights;
        inst.overrideTimeLeft = settings.duration > 0.0f ? settings.blendInTime + settings.duration + settings.blendOutTime : float.PositiveInfinity;

        if (lights != null)
        {
            foreach (Light light in lights)
            {
                if (light && !baseLights.ContainsKey(light))
                {
                    baseLights[light] = new LightState { color = light.color, intensity = light.intensity };
                }
            }
        }

        if (settings.postProfile)
        {
            inst.volume = PostProcessManager.instance.QuickVolume(POST_LAYER, settings.priority, settings.postProfile.settings.ToArray());
            inst.volume.weight = 0.0f;
        }

        int index = overrides.Count;
        while (index > 0 && overrides[index - 1].settings.priority > settings.priority)
        {
            index--;
        }
        overrides.Insert(index, inst);

        UpdateMood(0.0f);
        return inst;
    }

    // Starts the blend out of every override with this id.
    public void EndMoodOverride(string overrideID)
    {
        foreach (GlobalMoodOverrideInstance inst in overrides)
        {
            if (inst.settings.overrideID == overrideID)
            {
                inst.overrideTimeLeft = Mathf.Min(inst.overrideTimeLeft, inst.settings.blendOutTime);
            }
        }
    }

    void Update()
    {
        if (overrides.Count > 0)
        {
            UpdateMood(Time.deltaTime);
        }
    }

    void UpdateMood(float deltaTime)
    {
        for (int i = overrides.Count - 1; i >= 0; i--)
        {
            GlobalMoodOverrideInstance inst = overrides[i];
            GlobalMoodSettings s = inst.settings;
            inst.overrideTimeLeft -= deltaTime;

            if (inst.overrideTimeLeft <= 0.0f)
            {
                if (inst.volume)
                {
                    RuntimeUtilities.DestroyVolume(inst.volume, false, true);
                }
                overrides.RemoveAt(i);
                continue;
            }

            if (inst.overrideTimeLeft > s.blendOutTime)
            {
                inst.weight = s.blendInTime > 0.0f ? Mathf.Min(1.0f, inst.weight + deltaTime / s.blendInTime) : 1.0f;
            }
            else
            {
                inst.weight = Mathf.Min(inst.weight, inst.overrideTimeLeft / s.blendOutTime);
            }

            if (inst.volume)
            {
                inst.volume.weight = inst.weight;
            }
        }

        Apply();
    }

    void Apply()
    {
        Color ambient = baseAmbient;

        foreach (KeyValuePair<Light, LightState> pair in baseLights)
        {
            if (pair.Key)
            {
                pair.Key.color = pair.Value.color;
                pair.Key.intensity = pair.Value.intensity;
            }
        }

        foreach (GlobalMoodOverrideInstance inst in overrides)
        {
            GlobalMoodSettings s = inst.settings;
            ambient = Color.Lerp(ambient, s.ambientColor, inst.weight);

            for (int i = 0; inst.lights != null && i < inst.lights.Count; i++)
            {
                Light light = inst.lights[i];
                if (light)
                {
                    light.color = Color.Lerp(light.color, s.perLightSettings[i].color, inst.weight);
                    light.intensity = Mathf.Lerp(light.intensity, s.perLightSettings[i].intensity, inst.weight);
                }
            }
        }

        RenderSettings.ambientLight = ambient;

        if (overrides.Count == 0)
        {
            baseLights.Clear();
        }
    }
}
