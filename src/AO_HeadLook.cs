/*
 * Makes a guide creature turn its head toward a target for overrideTime seconds, at the given
 * priority and with an offset in the target's local space. The step waits that long before it
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class AO_HeadLook : ActionObject
{
    public string creatureParameterName = "creature";
    public string targetParameterName;
    public Vector3 targetOffsetLocalSpace;
    public float overrideTime = 1.0f;
    public int priority = 1;

    public AO_HeadLook () 
        : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject creature = FindObjectFromContext(context,creatureParameterName) as GameObject;
        GameObject target = FindObjectFromContext(context,targetParameterName) as GameObject;

        // The GuideCreature component must sit on the creature object itself; a component on a
        // child is not found here.
        GuideCreature guide = creature != null ? creature.GetComponent<GuideCreature>() : null;

        if (creature == null || guide == null)
        {
            Debug.LogError("Coudn't find creature in AO_Headlook!");
            yield break;
        }

        if (target == null)
        {
            Debug.LogError("Couldn't find target for AO_HeadLook. Target name: " + targetParameterName, context.eventTarget.gameObject);
            yield break;
        }

        guide.AddHeadLookOverride(target.transform, overrideTime, priority, targetOffsetLocalSpace);

        // Waiting out overrideTime keeps this step running as long as the override lasts, so later
        // steps that wait on it start after the look ends.
        yield return new WaitForSeconds(overrideTime);
    }


    public override bool CanRunAsync()
    {
        return true;
    }
}
