/*
 * Runs another action object list as a nested step and passes on the current event target and
 * optional parameters. Save restore is forwarded to that list as well.
 */
using UnityEngine;
using System.Collections;

public class AO_ExecuteAOL : ActionObject
{
    public ActionObjectList aol;

    public AO_ExecuteAOL() : base()
    {
    }


    public override bool CanRunAsync()
    {
        return true;
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // With no list assigned, the step only warns and ends at once.
        if (aol == null)
        {
            Debug.LogWarning("AO_ExecuteAOL didn't have an aol to execute!");
            yield break;
        }

        yield return ActionObjectEngine.Instance().ExecuteAOL(aol, context.eventTarget, context.optionalParameters);
    }

    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context)
    {
        if (aol)
        {
            aol.DoSaveRestore(context);
        }
    }
}
