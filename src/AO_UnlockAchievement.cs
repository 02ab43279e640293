/*
 * Action that unlocks an achievement by name through EvergardenStats during Execute; its
 * save-restore hook is empty, so restoring saved state never unlocks it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_UnlockAchievement : ActionObject
{
    public string achievementName;
    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        DoExecute(context);
        yield break;
    }

    private void DoExecute(ActionObject.ActionObjectExecuteContext context)
    {
        EvergardenStats.UnlockAchievement(achievementName);
    }

    public override bool CanRunAsync()
    {
        return false;
    }

    public override void DoSaveRestore(ActionObjectExecuteContext context)
    {
    }
}
