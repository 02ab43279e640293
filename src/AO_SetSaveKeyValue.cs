/*
 * Stores intValue under keyName, either in the save game or as a named variable on the event
 * target, depending on type.
 */
using UnityEngine;
using System.Collections;

public class AO_SetSaveKeyValue : ActionObject
{
    public string keyName;
    public int intValue;
    public ActionObjectCondition.VariableType type;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // Any type other than SaveGame is written to the event target.
        if (type == ActionObjectCondition.VariableType.SaveGame)
        {
            SaveGame.SetInt(keyName, intValue);
        }
        else
        {
            //set variable on the event target
            context.eventTarget.SetNamedIntVariable(keyName, intValue);
        }
        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }

    /// <summary>
    /// Save restore reapplies only object variables; save-game keys are left as they are.
    /// </summary>
    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context)
    {
        if (type == ActionObjectCondition.VariableType.ObjectVar)
        {
            context.eventTarget.SetNamedIntVariable(keyName, intValue);
        }
    }
}
