/*
 * Action that finds a scene GameObject by name, takes its ActionObjectExecutor and runs it,
 * yielding on the executor's result and logging when the object or the component is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_TriggerAOLExecutor : ActionObject
{
    [Tooltip("name of GameObject in scene with ActionObjectExecutor script on it.")]
    public string executorObjectName;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // GameObject.Find searches active objects only and returns the first match, so an inactive
        // executor object is not found and, among duplicate names, only one is used.
        GameObject actionObjectExecutorObj = GameObject.Find(executorObjectName);
        if (actionObjectExecutorObj)
        {
            ActionObjectExecutor aolExecutor = actionObjectExecutorObj.GetComponent<ActionObjectExecutor>();
            if (aolExecutor)
            {
                yield return aolExecutor.Execute();
            }
            else
            {
                Debug.Log("AO_TriggerAOLExecutor couldn't find ActionObjectExecutorScript", actionObjectExecutorObj);
            }
        }
        else
        {
            Debug.Log("AO_TriggerAOLExecutor Couldn't find " + executorObjectName);
        }
    }

    public override bool CanRunAsync()
    {
        return true;
    }
}
