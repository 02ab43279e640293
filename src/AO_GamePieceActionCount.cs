/*
 * Raises or lowers the action count of the GamePiece that the event targets, according to
 * incrementOrDecrement, and finishes immediately.
 */
using UnityEngine;
using System.Collections;

public class AO_GamePieceActionCount:ActionObject
{
    public ActionType incrementOrDecrement;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // The cast gives null when the event target is not a GamePiece, which leads to the error
        // branch. Any value other than Increment counts as a decrement.
        GamePiece gp = context.eventTarget as GamePiece;
        if (gp)
        {
            if (incrementOrDecrement == ActionType.Increment)
            {
                gp.IncrementActionCount();
            }
            else
            {
                gp.DecrementActionCount();
            }
        }
        else
        {
            Debug.LogError("AO_GamepieceActionCount wasn't targeted at a gamepiece.", context.eventTarget);
        }
        yield break;
    }

    public override bool CanRunAsync()
    {
        return false;
    }


    public enum ActionType
    { 
        Increment,
        Decrement,
    }
}
