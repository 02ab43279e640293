/*
 * Sets a looked-up object active or inactive, both when its list runs and when a save is restored,
 * so a reloaded game rebuilds the same active state.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Disables / Enables an object
/// </summary>
public class AO_ActivateDeactivate : ActionObject {
    public string targetParameterName;
	public bool activeState;

    public AO_ActivateDeactivate () {	}
    
	public override bool CanRunAsync() {
        return false;
	}

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context) {
        DoExecute(context);
        yield break;
    }

    private void DoExecute(ActionObject.ActionObjectExecuteContext context) {

        // An empty name targets the event target's own GameObject, "parent/child" selects a named
        // child, and a non-GameObject result becomes null through the as cast.
        GameObject targetObject = FindObjectFromContext(context, targetParameterName) as GameObject;

        if(targetObject) {
            targetObject.SetActive(activeState);
        } else {
            Debug.Log("AO_ActivateDeactivate couldn't find target object! Target parameter  name:" + targetParameterName);
        }
    }

    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context) {
        DoExecute(context);
    }
}
