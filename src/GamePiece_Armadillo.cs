/*
 * Armadillo piece that hops once per finished turn. It picks a random neighbouring cell whose top
 * piece has type Test, restacks onto it and animates the move through BoardHandler. Landing on a
 * tile covered by any of the grid's monolith beams raises FlyAway and marks it as going away. The
 * CheckAdjacent custom event runs the base griefer pairing, and spawning sets the animator's
 * unlocked flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePiece_Armadillo : GamePiece
{
    public override void PostSpawnInit(HexGrid grid)
    {
        base.PostSpawnInit(grid);
        Animator anim = GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetBool("unlocked", true);
        }
    }

    /// <summary>
    /// True when any beam on the grid lists loc among its covered tiles; a grid with no beams gives
    /// false.
    /// </summary>
    private bool IsBeam(HexGrid grid, GridCoordAxial loc)
    {
        foreach (MonolithBeam beam in grid.mBeams)
        {
            if (beam.mCoveredTiles.Contains(loc))
            {
                return true;
            }
        }
        return false;
    }

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        // Base handling runs first, so definition action lists start before the hop. TurnFinished
        // moves on BoardHandler's main grid, not on ownerGrid.
        base.OnGameplayEvent(type, ownerGrid, customEventName);

        switch(type)
        {
	        case GameplayEventType.Spawned:
	        {
	            break;
	        }

            case GameplayEventType.TurnFinished:
            {
                DoAMove(BoardHandler.Instance().grid);
                break;
            }

            case GameplayEventType.CustomEventName:
            {
                if(customEventName == "CheckAdjacent")
                {
                    CheckForAdjacentCreature();
                }
                break;
            }
        }
    }

    //This function picks the next spot that will go to a open grass spot, 
    //and out parameter goAway, that is set to -1 if there isn't a rock/water square to retreat towards

    int GetNextSpot(HexGrid grid, out int goAway)
    {
        GridCoordCube myCube = GridUtilities.ConvertAxialToCube(gridLocation);

        //Collect valid grass spaces for us
        List<int> noRocks = new List<int>();
        goAway = -1;

        for (int i=0;i<6;i++)
        {
            GridCoordCube neighbor = GridUtilities.CubeNeighbor(myCube, i);
            if(neighbor != null)
            {
                GridCoordAxial nAxial = GridUtilities.ConvertCubeToAxial(neighbor);
                GameObject checkObj = grid.GetObjectAt(nAxial);

                if(checkObj != null)
                {
                    // Only the top of the stack at each neighbour decides; neighbours with no
                    // object are skipped.
                    GamePiece topIndexPiece = grid.GetTopMostObject(grid.GetObjectAt(nAxial)).GetComponent<GamePiece>();
                    if (topIndexPiece != null)
                    {
                        //We can only land on empty grass spaces
                        if (topIndexPiece.mType == PieceType.Test)
                        {
                            noRocks.Add(i);
                        }

                        //If there is another valid location that goes away, let's go towards it
                        if (topIndexPiece.mType == PieceType.Rock || topIndexPiece.mType == PieceType.Water)
                        {
                            // Ends as the highest direction index whose top piece is Rock or
                            // Water.
                            goAway = i;
                        }
                    }
                }
               
            }
        }

        if(noRocks.Count > 0)
        {
            // Random.Range with int bounds excludes the maximum, so each collected direction is
            // equally likely. With directions 1 and 4 collected, each has a one-in-two chance.
            return noRocks[Random.Range(0, noRocks.Count)];
        }

        //there are no good spots
        return -1;
    }

    /// <summary>
    /// The beam check runs right after the move call and tests the destination cell.
    /// </summary>
    public void DoAMove(HexGrid grid)
    {
        int goAway = -1;
        int i = GetNextSpot(grid, out goAway);

        if(i == -1)
        {
            return;
        }

        GridCoordCube myCube = GridUtilities.CubeNeighbor(GridUtilities.ConvertAxialToCube(gridLocation), i);
        GridCoordAxial myAxial = GridUtilities.ConvertCubeToAxial(myCube);

        // Without setPosition, the armadillo keeps its world pose while being parented to the
        // destination's piece; MoveStackedObject then carries it there visually.
        grid.GetGamePieceAt(myAxial, true).SetStackedGamePiece(gameObject);
        
        // Empty callback: nothing runs on arrival.
        BoardHandler.FinishedMoveDelegate onMovedDone = delegate(GameObject me)
        {
            return;
        };

        Vector3 worldSpaceLook = GridUtilities.CubeDirToVectorDir(i, myGrid.transform);
        Quaternion myRotation = Quaternion.LookRotation(worldSpaceLook, Vector3.up);
        transform.rotation = myRotation;

        Animator anim = GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetTrigger("jump");
        }

        BoardHandler.Instance().MoveStackedObject(this, myAxial, 0.5f, onMovedDone, false);

        if(IsBeam(grid, myAxial))
        {
            //we've landed on a light beam! So fly away!
            
            EvergardenStats.UnlockAchievement("WingedArmadillo");

            OnGameplayEvent(GameplayEventType.FlyAway, grid);
            mGoingAway = true;
        }
    }

    /// <summary>
    /// Plays the lookUp trigger when an Animator exists; no game state changes.
    /// </summary>
    public void OnEagleIncoming()
    {
        Animator anim = GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetTrigger("lookUp");
        }
    }
}
