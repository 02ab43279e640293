/*
 * Pauses the action list for delayTime seconds of scaled game time. ToString gives a short label,
 * e.g. "delay 2s" for 2.
 */
using UnityEngine;
using System.Collections;

public class AO_Delay : ActionObject
{
    public float delayTime;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        yield return new WaitForSeconds(delayTime);
    }

    public override string ToString()
    {
        return "delay " + delayTime + "s";
    }

    public override bool CanRunAsync()
    {
        return false;
    }
    
}
