/*
 * Applies a global mood override from the configured settings, first turning each per-light entry
 * into a Light found by parameter name, and keeps its coroutine running until the override's time
 * is used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AO_AmbientAndPostOverride : ActionObject
{
    public MoodManager.GlobalMoodSettings parameters;

    public AO_AmbientAndPostOverride () {	}

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context) {

        List<Light> lights = null;

        if (parameters.perLightSettings != null && parameters.perLightSettings.Count > 0) {

            lights = new List<Light>(parameters.perLightSettings.Count);

            for (int i = 0; i < parameters.perLightSettings.Count; ++i) {
                GameObject lightObject = (GameObject)FindObjectFromContext(context, parameters.perLightSettings[i].lightParameterName);
                Light light = null;

                if (lightObject) {
                    light = lightObject.GetComponent<Light>();
                } else {
                    Debug.Log("Couldn't find light from AO_AmbientAndPostOverride: parameter name: " + parameters.perLightSettings[i].lightParameterName);
                }

                // A null is still added when a lookup fails, so lights stays index-aligned with
                // perLightSettings.
                lights.Add(light);
            }
        }
        
        MoodManager.GlobalMoodOverrideInstance overrideInstance = MoodManager.Instance().AddMoodOverride(parameters, lights);

        // Polls once per frame and ends when overrideTimeLeft reaches zero or below, so a caller
        // yielding on this action waits for the whole override.
        while (overrideInstance.overrideTimeLeft > 0f) {
            yield return null;
        }
    }

	public override bool CanRunAsync() {
        return true;
	}
}
