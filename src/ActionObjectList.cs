using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Primary way to organize and run ActionObjects (which perform specific script functions)
/// There are other action object lists AOLs) that contain actions that should be run when certain events take place
/// Each action is generic type ActionObject, which is why you reference an ActionObjectList here.
/// </summary>
[CreateAssetMenu(menuName = "ActionObject List")]
public class ActionObjectList : ActionObject {

	public List< ActionObject > actions = new List<ActionObject>();
    public ActionObjectCondition[] conditions;



    #region Execution
    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context) {

        GameObject targetObject = context.eventTarget ? context.eventTarget.gameObject : null;
        ScriptObjectBase targetScriptObject = context.eventTarget;

        if(!MeetsRequirements(targetScriptObject)) {
            yield break;
        }

        for (int i = 0; i < actions.Count; ++i) {
            ActionObject action = actions[i];

            if (targetObject == null) {
                yield break;
            }

            if (targetScriptObject == null) {
                Debug.LogError("source scriptable in GameEventGroup was null, exiting...");
                yield break;
            }

           if (action != null && action.MeetsRequirements(targetScriptObject)) {

                if(action.runAsyncronously) {
                    ActionObjectEngine.Instance().StartCoroutine(action.Execute(context));

                } else {
                    Coroutine actionRoutine = ActionObjectEngine.Instance().StartCoroutine(action.Execute(context));
                    if (actionRoutine != null) {
                        yield return actionRoutine;
                    }
                }
            }
        }
    }

    #endregion

    public override string ToString() {
        return "Action List - items: " + ((actions != null) ? actions.Count.ToString() : "0");
    }

    public override bool CanRunAsync() {
        return true;
    }

    public override bool MeetsRequirements(ScriptObjectBase forObject) {
        return ActionObjectEngine.CheckConditions(conditions, forObject);
    }

    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context) {

        for (int i = 0; i < actions.Count; ++i) {
            if (actions[i] != null) {
                actions[i].DoSaveRestore(context);
            }
        }
    }

}
