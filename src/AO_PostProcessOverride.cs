/*
 * Blends a post-processing profile in over blendInTime through a temporary volume. It holds the
 * profile for lifetime seconds, or until it is ended by tag, then blends out over blendOutTime and
 * destroys the volume. Each running override is recorded in a static list shared by all instances,
 * which EndOverride scans by tag. With focus tracking on, a copy of the profile's depth-of-field
 * effect gets its focus distance set each frame to the distance from the camera to the focus
 * target. The focus target defaults to the camera singleton's own transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine.Rendering.PostProcessing;
using Rewired;
using DG.Tweening;

public class AO_PostProcessOverride : ActionObject
{
    /// <summary>
    /// A record for one run. A durationLeft of -1 marks an unlimited override, and EndOverride
    /// changes it from outside the coroutine.
    /// </summary>
    public class OverrideInstance
    {
        public float durationLeft;
        public string tag;
        public AO_PostProcessOverride overrideParms;
        
    }


    /// <summary>
    /// Static, so overrides from every instance share one list. Each run removes only its own entry
    /// when it ends.
    /// </summary>
    static List<OverrideInstance> m_Overrides = new List<OverrideInstance>();


    public float lifetime;

    public string mTag;

	public float blendInTime;
	public float blendOutTime;

    public PostProcessProfile profile;

    public string dofTargetParameterName;
    public bool dofFocusTracking = true;


    public AO_PostProcessOverride(): base()
    {
    }


    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        MetaWorldCamera cam = MetaWorldCamera.Instance();
        Transform camT = cam.myCamera.transform;
        Transform focusTargetT = dofFocusTracking? cam.transform : null;

        if (dofFocusTracking && !string.IsNullOrEmpty(dofTargetParameterName))
        {
            GameObject target = FindObjectFromContext(context, dofTargetParameterName) as GameObject;
            if (target)
            {
                focusTargetT = target.transform;
            }
            else
            {
                Debug.LogError("Couldn't find dofTargetParmeterName for AO_PostProcessOverride", context.eventTarget.gameObject);
            }
        }
        DepthOfField dofEffect = null;

        PostProcessEffectSettings[] settings = profile.settings.ToArray();
        if (focusTargetT)
        {
            for (int i = 0; i < settings.Length; i++)
            {
                if (settings[i] as DepthOfField != null)
                {
                    // Only the first depth-of-field setting is copied into the array, so setting
                    // its focus distance leaves the profile's own effect unchanged.
                    dofEffect = (DepthOfField)UnityEngine.Object.Instantiate(settings[i]);
                    settings[i] = dofEffect;
                    break;
                }
            }

        }

        PostProcessVolume volume = PostProcessManager.instance.QuickVolume(12, 100f, settings);
        // The weight starts at 0, and DOTween raises it to 1 over blendInTime.
        volume.weight = 0.0f;
        DOTween.To(()=> volume.weight, x=> volume.weight = x, 1.0f, blendInTime);

		OverrideInstance inst = new OverrideInstance();
		inst.durationLeft = this.lifetime;
		inst.overrideParms = this;
        inst.tag = mTag;


		m_Overrides.Add(inst);

		// A lifetime of 0 is stored as -1, which means unlimited. This also changes the field on
		// this action object for later runs.
		if (lifetime == 0)
		{
			lifetime = -1.0f;
		}

		inst.durationLeft = lifetime;
		float blendOutTimeLeftover = blendOutTime;


        // The loop runs while the override is unlimited, or until lifetime plus blendOutTime has
        // passed. For example, lifetime 2 and blendOutTime 0.5 keep it about 2.5 seconds.
        while (inst.durationLeft == -1.0f || inst.durationLeft + blendOutTimeLeftover > 0.0f)
        {
                       
            if (dofFocusTracking && focusTargetT && dofEffect)
            {
                float distance = (focusTargetT.position - camT.position).magnitude;

                dofEffect.focusDistance.value = distance; 
            }


			if (inst.durationLeft == -1.0f)
			{
				//lifetime is infinite
			}
			else if (inst.durationLeft > 0.0f)
			{
                // When the countdown crosses zero, it is pinned at 0 and the weight tween toward 0
                // starts. After that, blendOutTimeLeftover counts down.
                inst.durationLeft -= Time.deltaTime;
				if (inst.durationLeft <= 0.0f)
				{
					//stop duration, start blendout
					inst.durationLeft = 0.0f;
                    DOTween.To(()=> volume.weight, x=> volume.weight = x, 0.0f, blendOutTime);
                }
			}
			else
			{
				//time to blendout!
				blendOutTimeLeftover -= Time.deltaTime;
			}
			yield return null;
		}

        // Cleanup destroys the volume's profile, the copied depth-of-field effect and the volume,
        // then drops this run's record from the shared list.
        UnityEngine.Object.Destroy(volume.profile);
        if (dofEffect)
        {
            UnityEngine.Object.Destroy(dofEffect);
        }
        RuntimeUtilities.DestroyVolume(volume, false, true);

		//Remove override from item.
		for (int i = 0; i < m_Overrides.Count; i++)
		{
			if (m_Overrides[i] == inst)
			{	
				m_Overrides.RemoveAt(i);
				break;
			}
		}
    }

    public override bool CanRunAsync()
    {
        return true;
    }

    public static void EndOverride(string tag)
    {
        for (int i = m_Overrides.Count - 1; i >= 0; i--)
        {
            if (m_Overrides[i].tag == tag)
            {
                // With 0.01 left, the countdown usually reaches zero on the next frame and starts
                // the normal blend out. This also ends unlimited overrides, whose -1 would
                // otherwise never change.
                m_Overrides[i].durationLeft = 0.01f;
            }
        }

    }
}
