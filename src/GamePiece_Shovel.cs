/*
 * Digs up the piece it spawns on top of. PostSpawnInit treats the parent as the victim, sets the
 * unlocked animator flag and adds one to the ShovelsUsed stat. When placementAOL is assigned, a
 * coroutine sends the victim a dugUp custom event and runs the AOL on the shovel with the victim
 * as parameter. It then drops a pickup of the victim's definition at the victim's old position and
 * destroys the shovel.
 */
using System.Collections;
using UnityEngine;


public class GamePiece_Shovel : GamePiece
{
    [Tooltip("AOL to execute on shovel. The shovel will be the target object, and 'victim' will be passed in as a parameter")]
    public ActionObjectList placementAOL;

    public override void PostSpawnInit(HexGrid grid)
    {
        base.PostSpawnInit(grid);

        GameObject target = gameObject.transform.parent.gameObject;
        GamePiece victim = target.GetComponent<GamePiece>();
        if(placementAOL)
        {
            StartCoroutine(RemoveVictimAOL(victim, grid));
        }
        
        var animator = GetComponentInChildren<Animator>();
        if(animator)
        {
            animator.SetBool("unlocked", true);
        }

        CylelinAnalytics.AddToCumulativeStat("ShovelsUsed", 1f);
    }

    private IEnumerator RemoveVictimAOL(GamePiece victim, HexGrid grid)
    {
        transform.SetParent(null);

        ActionObjectParameter[] parms = new ActionObjectParameter[] {
            new ActionObjectParameter() { name = "victim", parm = victim.gameObject }
        };

        // Position and definition are read before the event and the AOL run, so the drop uses the
        // victim's values from before the dig.
        Vector3 victimPos = victim.transform.position;
        GamePieceDefinition victimPieceDef = victim.pieceDefinition;

        victim.OnGameplayEvent(GameplayEventType.CustomEventName, grid, "dugUp");
        IncrementActionCount();   
        
        // The action count stays raised for the whole AOL run, and the pickup drop waits until it
        // finishes.
        yield return ActionObjectEngine.Instance().ExecuteAOL(placementAOL, this, parms, null);

        DecrementActionCount();

        BoardHandler.Instance().TryDropPickupOnBoard(victimPieceDef, victimPos);
        Destroy(gameObject);
    }
}
