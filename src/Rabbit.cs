/*
 * A rabbit game piece that hops one hex per player action in a fixed direction. PostSpawnInit
 * picks a random direction whose tile two steps away holds a piece that is not rock or water, then
 * makes the first hop. Later hops come from OnGameplayEvent, which moves at most once per
 * WorldInteraction.playerActionIndex value. Each hop stacks the rabbit on the next tile at once
 * and animates it there over 0.5 seconds. The end-of-hop callback destroys a plant or pickup under
 * it, sends it away if the next tile is blocked, and makes it fly away if it landed on a monolith
 * beam tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rabbit : GamePiece {

	int direction;
    int lastMovePlayerActionIndex;
	bool isMoving;
    Coroutine moveCoroutine;

    public override void PostSpawnInit(HexGrid grid){
        base.PostSpawnInit(grid);

        // Each direction i is tested at twice the unit cube step, e.g. direction 0 scaled by 2,
        // added to the rabbit's own cube coordinate, so the check looks past the adjacent tile.
        List<int> validDirs = new List<int> ();
        GridCoordCube myGridLoc = GridUtilities.ConvertAxialToCube (gridLocation);
        for (int i = 0; i < 6; ++i) {
            GridCoordCube scaledDir = GridUtilities.ScaleCubeCoord (GridUtilities.cubeDirection (i), 2);
            GridCoordCube multiDistance = GridUtilities.AddCubeCoord (scaledDir, myGridLoc);            
            GamePiece neighbor = grid.GetGamePieceAt (GridUtilities.ConvertCubeToAxial(multiDistance), false);
            if (neighbor != null && neighbor.mType != PieceType.Rock && neighbor.mType != PieceType.Water) {
                validDirs.Add (i);
            }
        }

        if (validDirs.Count == 0) {
            Debug.LogError ("no valid rabbit directions!");
            return;
        }

        // If no direction qualifies, the method returns early, so the rabbit gets no direction, no
        // animator flag and no first move.
        int pick = validDirs [Random.Range (0, validDirs.Count)];
        SetDirection (pick);

        Animator anim = GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetBool("unlocked", true);
        }
        // Recording the current action index first means the same player action will not trigger a
        // second hop through OnGameplayEvent.
        lastMovePlayerActionIndex = WorldInteraction.playerActionIndex;
        DoAMove(grid);
    }

	void SetDirection(int dir){
		direction = dir;
		// myGrid's transform turns the cube direction into a world direction, so the rabbit faces
		// along its hop line.
		Vector3 worldRotation = GridUtilities.CubeDirToVectorDir (direction, myGrid.transform);
		Quaternion rotation = Quaternion.LookRotation (worldRotation, Vector3.up);
		transform.rotation = rotation;
	}

	GridCoordAxial GetNextSpot(int whichDirection){
		GridCoordCube myCoord = GridUtilities.ConvertAxialToCube (gridLocation);
		GridCoordCube nextSpot = GridUtilities.CubeNeighbor (myCoord, whichDirection);
		return GridUtilities.ConvertCubeToAxial (nextSpot);
	}

	bool IsBeam(HexGrid grid, GridCoordAxial loc){
		foreach (MonolithBeam b in grid.mBeams) {
			if (b.mCoveredTiles.Contains (loc))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Looks at the GamePiece on the rabbit's parent transform and removes it through BoardHandler
	/// only when it is a plant or a GamePiece_Pickup.
	/// </summary>
	void DestroyPieceUnderMe(){
		GamePiece underMe = transform.parent.GetComponent<GamePiece> ();
        if(underMe && (underMe.IsPlant() || underMe as GamePiece_Pickup != null))
        {            
            BoardHandler.Instance().DestroyPlant(underMe);
        }		
	}

    public void DoAMove(HexGrid grid){
        if(mGoingAway)
        {
            return;
        }

        GridCoordAxial nextSpot = GetNextSpot(direction);
        // A missing tile, a rolling stone or a monolith ahead ends the rabbit's run through GoAway
        // instead of a hop.
        if( !IsValidMoveTarget(grid, nextSpot) && !mGoingAway)
        {
            GoAway();
            return;
        }

		// A griefer or rabbit hole ahead blocks the hop for this action without sending the rabbit
		// away; it tries again on the next action.
		if (IsCreature(grid, nextSpot))
			return;
        
        // A new hop during an unfinished one settles the old hop first: the piece under the rabbit
        // is destroyed and the old interpolation is stopped, so the new one starts from wherever
        // the rabbit is.
        if(isMoving)
        {
            //if a moving rabbit is told to move, it immediately finishes the current move
            DestroyPieceUnderMe();

            //plus, we should cancel its current coroutine
            if(moveCoroutine != null){
                StopCoroutine(moveCoroutine);
                moveCoroutine = null;
            }
        }
        
        isMoving = true;
        // The grid data is updated before the animation runs, so gridLocation already points at
        // the target tile while the rabbit is still moving.
        grid.GetGamePieceAt (nextSpot, true).SetStackedGamePiece (gameObject, false);
        gridLocation = nextSpot;

        // Runs when the 0.5-second interpolation ends, so its checks use the tile the rabbit
        // landed on.
        BoardHandler.FinishedMoveDelegate finishedMovement = delegate(GameObject me) {

            DestroyPieceUnderMe();

            GridCoordAxial testNextSpot = GetNextSpot(direction);
            if(!IsValidMoveTarget(myGrid, testNextSpot) && !mGoingAway)
            {
                GoAway();
            }

			// Landing on a tile covered by any monolith beam unlocks the achievement, fires
			// FlyAway and marks the rabbit as going away, so DoAMove ignores later calls.
			if ( IsBeam(grid, gridLocation) ) {
				EvergardenStats.UnlockAchievement ("WingedRabbit");
				OnGameplayEvent (GameplayEventType.FlyAway, grid);
				mGoingAway = true;
            }
            
			isMoving = false;
        };

        Animator anim = GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetTrigger("jump");
        }
        Vector3 pos = grid.CalculateObjectWorldPosForGridPosition (nextSpot);
        moveCoroutine = StartCoroutine (EffectsUtilities.InterpolateObjectPos (transform.position, pos, this.transform, 0.5f, finishedMovement));
    }

    /// <summary>
    /// Only a missing tile, a rolling stone or a monolith blocks a hop; every other piece type,
    /// including water and rock, is accepted here.
    /// </summary>
    bool IsValidMoveTarget(HexGrid grid, GridCoordAxial loc){
		GamePiece spot = grid.GetGamePieceAt (loc, true);
        if(spot == null)
            return false;
            
        if(spot.mType == PieceType.RollingStone || spot.mType == PieceType.Monolith)
        {
            return false;
        }

        return true;
    }

	bool IsCreature(HexGrid grid, GridCoordAxial loc){
		GamePiece spot = grid.GetGamePieceAt (loc, true);
		if( spot == null)
			return false;

		// Griefers and rabbit holes count as creatures for hop blocking; any other piece or an
		// empty spot does not.
		if (spot.mType == PieceType.Griefer || spot.mType == PieceType.RabbitHole)
			return true;

		return false;
	}

    public void OnEagleIncoming(){
        Animator anim = GetComponentInChildren<Animator>();
        if(anim)
        {
            anim.SetTrigger("lookUp");
        }
    }

    public void GoAway(){
        StartCoroutine(DoGoAway());        
    }

    /// <summary>
    /// Sets mGoingAway before firing the custom DigAway event, so any DoAMove that the event
    /// handlers start returns at once.
    /// </summary>
    IEnumerator DoGoAway(){
        mGoingAway = true;
        OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "DigAway");
        yield break;
    }

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null){
        base.OnGameplayEvent(type, ownerGrid, customEventName);

		switch(type){
		case GameplayEventType.Spawned:
            
            break;

		case GameplayEventType.PlayerActionExecuted:
		case GameplayEventType.TurnFinished:
            // PlayerActionExecuted and TurnFinished can both arrive for one action; comparing with
            // lastMovePlayerActionIndex makes the rabbit hop only once for that action.
            if(WorldInteraction.playerActionIndex != lastMovePlayerActionIndex)
            {
                lastMovePlayerActionIndex = WorldInteraction.playerActionIndex;
                DoAMove(BoardHandler.Instance().grid);
            }
			break;

		case GameplayEventType.CustomEventName:
			if (customEventName == "CheckAdjacent")
				CheckForAdjacentCreature ();
			break;
		default:
			break;
		}
	}
}
