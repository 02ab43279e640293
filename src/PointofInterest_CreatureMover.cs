/*
 * Moves a guide creature to this point when the point gains focus. Activate checks that the
 * creature is set and unlocked and that creatureMoveConditions pass. It then starts
 * DoCameraArrivalSequence on the ActionObjectEngine instance, so that object owns the coroutine
 * rather than this component. The sequence runs movementAOLSequence only if the creature is one
 * unit or more away and waits for it to finish, then runs arrivalAOLSequence. On focus loss the
 * creature gets OnLostFocus only if it is within that distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PointofInterest_CreatureMover : PointOfInterest
{
    public ActionObjectCondition[] creatureMoveConditions;
    public GuideCreature creatureToMove;

    [Tooltip("This sequence will trigger *only* if the creature wasn't at this point. Will automatically pass 'creature' and 'creatureTarget' in as parameters, using specified creature and this object as a target.")]
    public ActionListParameterPair[] movementAOLSequence;

    [Tooltip("This sequence will trigger after the movementAOL finishes, or immediately if the creature is already here")]
    public ActionListParameterPair[] arrivalAOLSequence;

    public override void OnGainedFocus()
    {
        base.OnGainedFocus();
        Activate();
    }

    public override void OnLostFocus()
    {
        Deactivate();
    }

    void Activate(){
        if(creatureToMove != null && creatureToMove.IsUnlocked() && ActionObjectEngine.CheckConditions(creatureMoveConditions, this)){
            ActionObjectEngine.Instance().StartCoroutine(DoCameraArrivalSequence());
        }
    }

    void Deactivate(){
        if( creatureToMove && CreatureIsHere() ) {
            creatureToMove.OnLostFocus();
        }
    }

    IEnumerator DoCameraArrivalSequence(){        
        // Both sequences get the same two parameters, the creature's GameObject as 'creature' and
        // this object as 'creatureTarget', so the arrival list can refer to them too.
        var dynamicParm = new List<ActionObjectParameter>(1);
        dynamicParm.Add(new ActionObjectParameter() { name = "creature", parm = creatureToMove.gameObject });
        dynamicParm.Add(new ActionObjectParameter() { name = "creatureTarget", parm = gameObject });

        if(!CreatureIsHere() ) {
            yield return ActionObjectEngine.Instance().StartCoroutine(ActionObjectEngine.Instance().ExecuteAOLListWithParameters(movementAOLSequence, this, dynamicParm));
        }
        
        yield return ActionObjectEngine.Instance().StartCoroutine(ActionObjectEngine.Instance().ExecuteAOLListWithParameters(arrivalAOLSequence, this, dynamicParm));
    }

    bool CreatureIsHere(){
        if(creatureToMove)
        {
            // Distance uses the full 3D positions: 0.8 units apart counts as here, 1.0 does not.
            return ( (creatureToMove.transform.position - transform.position).magnitude < 1 );
        }
        return false;
    }
}
