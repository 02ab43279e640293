/*
 * Turns cinematic mode on or off according to setEnabled, which is on by default, and completes
 * immediately.
 */
using UnityEngine;
using System.Collections;

public class AO_CinematicMode : ActionObject
{
    public bool setEnabled = true;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        CinematicMode.SetActive(setEnabled, true);
        yield break;
    }
    public override bool CanRunAsync()
    {
        return false;
    }

}
