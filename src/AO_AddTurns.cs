/*
 * Grants numTurns bonus turns through the board handler at the event target's position, and does
 * nothing when no board handler instance exists.
 */
using UnityEngine;
using System.Collections;

public class AO_AddTurns : ActionObject {

    public int numTurns = 1;

    public AO_AddTurns () {	}

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context) {

        if(BoardHandler.Instance()) {
            BoardHandler.Instance().AddBonusTurns(numTurns, context.eventTarget.transform.position);
        }

        yield break;
    }

	public override bool CanRunAsync() {
        return false;
	}
}
