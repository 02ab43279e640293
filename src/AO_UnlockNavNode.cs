/*
 * Action that unlocks the NavNode on a target object found through the context. Execute unlocks
 * with true and sends an unlock analytics event named after the object. Save-restore unlocks with
 * false, sends nothing, and skips without logging when the object or node is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_UnlockNavNode : ActionObject
{
    public string targetParameterName;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject targetObject = FindObjectFromContext(context, targetParameterName) as GameObject;

        if(targetObject)
        {
            NavNode node = targetObject.GetComponent<NavNode>();

            if(node)
            {
                // The true argument here against false in DoSaveRestore is the only difference
                // between the two unlock paths; what it switches is decided inside NavNode.
                node.DoUnlock(true);

                CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UN, targetObject.name); 
            }
            else
            {
                Debug.LogError("Couldn't find a navnode for AO_UnlockNavNode");
            }
        }
        else
        {
            Debug.Log("AOL_UnlockNavNode couldn't find node!");
        }

        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }

    public override void DoSaveRestore(ActionObjectExecuteContext context)
    {
        GameObject targetObject = FindObjectFromContext(context, targetParameterName) as GameObject;
        NavNode node = targetObject ? targetObject.GetComponent<NavNode>() : null;
        if(node)
		{
            node.DoUnlock(false);
		}
    }
}
