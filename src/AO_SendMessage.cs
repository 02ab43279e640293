/*
 * Calls the method named functionName on the components of the target object through Unity's
 * SendMessage, both on execution and during save restore. It logs when the target cannot be found.
 */
using UnityEngine;
using System.Collections;

public class AO_SendMessage : ActionObject
{
    public string functionName;
    public string targetParameterName;

    public AO_SendMessage() : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        DoExecute(context);
        yield break;
    }

    private void DoExecute(ActionObject.ActionObjectExecuteContext context)
    {
        GameObject target = FindObjectFromContext(context, targetParameterName) as GameObject;
        if (target)
        {
            // SendMessage without options requires a receiver, so Unity logs an error when no
            // component has that method.
            target.SendMessage(functionName);
        }
        else
        {
            Debug.Log("Couldn't find target for AO_SendMessage");
        }
    }

    public override bool CanRunAsync()
    {
        return false;
    }

    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context)
    {
        DoExecute(context);
    }
}
