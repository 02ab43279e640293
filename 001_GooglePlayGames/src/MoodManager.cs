/*
 * Blends the scene's mood: ambient light, chosen lights and post-processing, as a stack of timed
 * overrides that scripted actions add and end by id. Instance() creates the manager on first use.
 * The blending is written by issue "Run every scripted action".
 */
using System.Collections.Generic;
using UnityEngine;

public class MoodManager : MonoBehaviour
{
    [System.Serializable]
    public class PerLightMoodSettings
    {
        public string lightParameterName;
    }

    [System.Serializable]
    public class GlobalMoodSettings
    {
        public List<PerLightMoodSettings> perLightSettings;
    }

    public class GlobalMoodOverrideInstance
    {
        public float overrideTimeLeft;
    }

    static MoodManager instance;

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
        throw new System.NotImplementedException("MoodManager.AddMoodOverride: written by issue \"Run every scripted action\"");
    }

    public void EndMoodOverride(string overrideID)
    {
        throw new System.NotImplementedException("MoodManager.EndMoodOverride: written by issue \"Run every scripted action\"");
    }
}
