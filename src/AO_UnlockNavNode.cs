using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_UnlockNavNode : ActionObject
{
    public string targetParameterName;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject obj = FindObjectFromContext(context, targetParameterName) as GameObject;

        if(obj)
        {
            NavNode n = obj.GetComponent<NavNode>();

            if(n)
            {
                n.DoUnlock(true);

                CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UN, obj.name); 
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
        GameObject obj = FindObjectFromContext(context, targetParameterName) as GameObject;
        NavNode n = obj ? obj.GetComponent<NavNode>() : null;
        if(n)
		{
            n.DoUnlock(false);
		}
    }
}
