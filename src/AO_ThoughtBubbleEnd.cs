/*
 * Action that finds a GuideCreature through a named context parameter, defaulting to "creature",
 * and tells it to end its thought bubble; when no creature is found it only logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_ThoughtBubbleEnd : ActionObject
{
    public string creatureParameterName = "creature";
    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject creatureObject = FindObjectFromContext(context, creatureParameterName) as GameObject;
        GuideCreature creature = creatureObject ? creatureObject.GetComponent<GuideCreature>() : null;

        if (!creature)
        {
            Debug.Log("Couldn't find guide creature in AO_ThoughtBubble");
            yield break;
        }

        creature.EndThoughtBubble();
    }
    public override bool CanRunAsync()
    {
        return false;
    }
}
