/*
 * Plays clip from the event target's own AudioSource. When there is none, it uses a pooled source
 * placed at the target and recycled after playback. The step lasts until the clip stops and moves
 * the source to follow the target each frame. With no mixer group set, it uses the game's default
 * group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Audio;


public class AO_PlaySound : ActionObject
{
    public AudioClip clip;
    public AudioMixerGroup mixerGroup;
    [Range(0.0f, 1.0f)]
    public float spatialBlend = 1.0f;

	public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        ScriptObjectBase target = context.eventTarget;
        bool recycleOnFinish = false;
        AudioSource source = (target ? target.gameObject.GetComponent<AudioSource>() : null);


        if (!source)
        {
            source = ObjectPools.Instance().GetAudioSource();
            if (target)
            {
                source.transform.position = target.transform.position;
            }
            // spatialBlend is set only on pooled sources; a target's own AudioSource keeps its own
            // setting.
            source.spatialBlend = spatialBlend;
            recycleOnFinish = true;
        }

        AudioMixerGroup mixerGroupToUse = mixerGroup != null ? mixerGroup : GardenGame.Instance().defaultMixerGroup;
        source.outputAudioMixerGroup = mixerGroupToUse;


        if (!source.gameObject.activeInHierarchy)
        {
            Debug.LogWarning("AO_PlaySound won't have an effect, becaus game object is disabled: " + source.gameObject, source.gameObject);
        }

        source.clip = clip;
        source.Play();
		while (source.isPlaying)
		{
            if (target != null)
            {
                source.transform.position = target.transform.position;
            }
			yield return null;
		}

        if (recycleOnFinish && source!=null && source.gameObject!=null)
        {
            ObjectPools.Instance().RecycleAudioSource(source);
        }
        
	}

    public override bool CanRunAsync()
    {
        return true;
    }
}
