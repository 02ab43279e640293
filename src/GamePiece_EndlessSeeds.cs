/*
 * Endless seeds that grow the plant at their cell after every executed player action, and record a
 * use in analytics when spawned. On spawn they move down to sit directly on the nearest ancestor
 * of type Test, adopting that ancestor's other children. As a drop, they refuse any target that
 * has endless seeds on it or on any piece it is stacked on.
 */
using UnityEngine;

public class GamePiece_EndlessSeeds : GamePiece
{
    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);
        if (type == GameplayEventType.Spawned)
        {
            CylelinAnalytics.AddToCumulativeStat("EndlessSeedUsed", 1);
        }
        if(type == GameplayEventType.PlayerActionExecuted)
        {

            // The piece GetGamePieceAt returns for this cell is the one grown, but only when
            // IsPlant holds.
            GamePiece p = ownerGrid.GetGamePieceAt(gridLocation, true);
            if(p.IsPlant())
            {
                GamePiece_Plant plant = (GamePiece_Plant)p;
                plant.DoGrowth();
            }
        }
    }

    public override bool PrefabCheckIsValidDragTarget(GamePiece target)
    {
        bool isValid = base.PrefabCheckIsValidDragTarget(target);

        GamePiece testP = target;

        while(testP != null)
        {
            GamePiece_EndlessSeeds childSeed = testP.GetComponent<GamePiece_EndlessSeeds>();
            if(childSeed != null)
            {
                isValid = false;
            }

            testP = testP.transform.parent.GetComponent<GamePiece>();
        }

        return isValid;
    }

    //Unfortunately, this is currently the only way to find out the GamePiece BELOW us
    //due to the parenting scheme.
    override public void PostSpawnInit(HexGrid inGrid)
    {
        base.PostSpawnInit(inGrid);

        // Climbs until a parent of type Test is found or a parent without a GamePiece is reached;
        // in the second case parentP is null and nothing is restacked.
        GamePiece testP = this;
        GamePiece parentP = null;
        bool foundIt = false;

        do
        {
            parentP = testP.transform.parent ? testP.transform.parent.GetComponent<GamePiece>() : null;

            if(parentP && parentP.mType == PieceType.Test) foundIt = true;
            if(parentP == null) foundIt = true;

            testP = parentP ? parentP : testP; 

        } while(foundIt == false);

        // Detaching first lets the loop move only the ancestor's other children. Each pass takes
        // child 0 because reparenting shifts the rest down. With two other children, both end up
        // under the seeds, which become the ancestor's only child.
        if(parentP)
        {
            //we found it, they are enslaved to our will!
            this.transform.parent = null;
            for(int i = parentP.transform.childCount; i > 0; i--)
            {
                var child = parentP.transform.GetChild(0).GetComponent<GamePiece>();
                child.transform.SetParent(this.transform);
            }           
            this.transform.SetParent(parentP.transform);

            // The tag lets StackedGamePiece on the ancestor find the seeds.
            this.tag = GamePiece.TAG_STACKED;
        }
    }


}
