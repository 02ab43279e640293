/*
 * Action that resolves a GuideCreature and a Camera from named context parameters and asks the
 * creature to show a custom thought bubble at a world-space offset. It stops with a log message if
 * either lookup fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_ThoughtBubble : ActionObject
{
    public Vector3 positionOffsetWorld;
    [Tooltip("If zero, default behavior is to stay active until the creature navigates away. Otherwise goes away after lifetime.")]
    public float lifetime;

    public string creatureParameterName = "creature";
    public string hintCameraParameterName = "camera";

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject creatureObject = FindObjectFromContext(context, creatureParameterName) as GameObject;
        // The conditional keeps GetComponent from being called on a missing object; a missing
        // object and an object without the component end in the same log message.
        GuideCreature creature = creatureObject ? creatureObject.GetComponent<GuideCreature>() : null;

        if(!creature)
		{
            Debug.Log("Couldn't find guide creature in AO_ThoughtBubble");
            yield break;
		}

        GameObject cameraObject = FindObjectFromContext(context, hintCameraParameterName) as GameObject;
        Camera hintCamera = cameraObject ? cameraObject.GetComponent<Camera>() : null;

        if(!hintCamera)
		{
            Debug.Log("Couldn't find camera in AO_ThoughtBubble");
            yield break;
		}

        creature.DoCustomThoughtBubble(hintCamera, positionOffsetWorld, lifetime, false);
    }
    public override bool CanRunAsync()
    {
        return false;
    }

}
