/*
 * Destroys the object named by targetParameterName. Normal execution and save restore both do this
 * through DoExecute. A game piece that belongs to a grid is handed to that grid's
 * DestroyGridObject; any other object is destroyed directly.
 */
using UnityEngine;
using System.Collections;

public class AO_DestroyObject : ActionObject
{
    public string targetParameterName;

    public AO_DestroyObject()
        : base()
    {
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        DoExecute(context);
        yield break;
    }

    private void DoExecute(ActionObject.ActionObjectExecuteContext context)
    {
        // Find target
        GameObject target = FindObjectFromContext(context, targetParameterName) as GameObject;
        if (target)
        {
            GamePiece oldGamePiece = target.GetComponent<GamePiece>();
            if (oldGamePiece && oldGamePiece.myGrid)
            { 
                oldGamePiece.myGrid.DestroyGridObject(target); 
            }
            else
            {
                GameObject.Destroy(target);
            }
        }
        else
        {
            // The event target may be absent, so the log falls back to a null context name.
            string contextName = context.eventTarget ? context.eventTarget.gameObject.name : null;
            Debug.Log("Couldn't find target for AO_DestroyObject. Target parameter name: " + targetParameterName + " Context: " + contextName);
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
