/*
 * Base component for pieces on a HexGrid: it registers as a drag destination, shows highlight
 * effects, stacks other pieces as tagged children and reacts to gameplay events. PostSpawnInit
 * must run after spawning, so that the grid, the drag registration and the shared hover marker
 * exist before SetHighlightState or a drop uses them. Gameplay events start the definition's
 * action lists through ActionObjectEngine and send TurnFinished to TurnEnded, which subclasses
 * override. A per-piece count and a static count of running action lists let callers ask whether a
 * piece, or any piece, is still busy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class GamePiece : ScriptObjectBase, DragDestinationHandler
{
	public static int PLANT_SEEDLING_LEVELS = 1;

	// GamePieces that start with "Stacked" in the tag cannot do interactions or be extracted into the inventory
	public static string TAG_STACKED = "Stacked";

	/// <summary>
	/// Optional. When it is null, StackHeight is 0, the game-wide highlight prefabs are used and
	/// gameplay events start no action lists.
	/// </summary>
	public GamePieceDefinition pieceDefinition;

    public bool bCanBeSelected;
	
	/// <summary>
	/// Drives the type switches in CanInteractWith, DoInteraction and TurnEnded. IsPlant and
	/// IsMetaPlant compare its numeric value against enum ranges, so those checks depend on the
	/// order in which PieceType is declared.
	/// </summary>
	public PieceType mType = PieceType.Test;

	public int pointValue = 0;

	public string specialTag;

	/// <summary>
	/// When set, stacked pieces are parented here and highlights take its pose. When null, the
	/// piece's own transform is used, with StackHeight as a vertical offset wherever a position is
	/// needed.
	/// </summary>
	public Transform stackedObjectSocket;

	/// <summary>
	/// Set only by the first PostSpawnInit call; later calls keep the grid already stored.
	/// </summary>
	[System.NonSerialized]
    public HexGrid myGrid;

	/// <summary>
	/// Pooled valid-target marker. It is non-null only from the start of DoValidTargetFlashing
	/// until RecycleHighlightPiece.
	/// </summary>
	private GameObject myHighlightPiece;

	/// <summary>
	/// Counts the action lists running on this piece. The static total below changes in step with
	/// it, and DoFriendCollide also adds its own temporary hold to that total.
	/// </summary>
	private int numActionObjectsRunning = 0;

	private static int globalNumActionsRunning = 0;

	[System.NonSerialized]
	protected HighlightState mHighlightState = HighlightState.Default;

	public GameObject myFruit;

	public GridCoordAxial gridLocation;

	/// <summary>
	/// One hover marker shared by all pieces and created by the first PostSpawnInit. Only the
	/// InventoryDragHover state shows or moves it.
	/// </summary>
	private static GameObject superHighLight;

	/// <summary>
	/// Marks a piece that is already being removed, so that CheckForAdjacentCreature neither
	/// processes it nor pairs it again.
	/// </summary>
	public bool mGoingAway;

	/// <summary>
	/// Clears only the global counter; per-piece counts keep their values.
	/// </summary>
	public static void StaticReset()
	{
		globalNumActionsRunning = 0;
	}

	public HighlightState CurrentState
	{
		get
		{
			return mHighlightState;
		}
		set
		{
			mHighlightState = value;
		}
	}

	public void IncrementActionCount()
	{
		++numActionObjectsRunning;
		++globalNumActionsRunning;
	}

	/// <summary>
	/// With nothing pending on this piece, the call does nothing. This keeps both counters from
	/// dropping below the increments made through this piece.
	/// </summary>
	public void DecrementActionCount()
	{
		if (numActionObjectsRunning > 0)
		{
			--numActionObjectsRunning;
			--globalNumActionsRunning;
		}
	}

	/// <summary>
	/// Registers under Gameplay when inGrid is the main board's grid and under Topics otherwise,
	/// which includes the case where BoardHandler has no instance.
	/// </summary>
	public virtual void PostSpawnInit(HexGrid inGrid)
	{
		if (myGrid == null)
			myGrid = inGrid;

        bool isMainGrid = BoardHandler.Instance() != null && BoardHandler.Instance().grid == inGrid;
        WorldInteraction.Instance().AddDragDestination(transform, this, isMainGrid ? GameState.Gameplay : GameState.Topics);

		if(superHighLight == null)
		{
			superHighLight = GameObject.Instantiate(GardenGame.Instance().hoverHighlightPrefab);
			superHighLight.SetActive(false);
		}
	}

	/// <summary>
	/// Tears down the old state's effect before starting the new one, so each piece has at most one
	/// flashing coroutine and one pooled marker; asking for the current state again does nothing.
	/// ValidTarget and GameplayDragHover share one flashing coroutine, which reads CurrentState
	/// every frame to choose its pulse range.
	/// </summary>
	public virtual void SetHighlightState(HighlightState state)
	{
		if(state != mHighlightState)
		{
			// disable stuff from the old state
			switch(mHighlightState)
			{
				case HighlightState.ValidTarget:
					StopValidTargetFlashing();
					break;
				case HighlightState.Selected:
					StopSelectionEffect();
					break;
				case HighlightState.GameplayDragHover:
					StopValidTargetFlashing();
					break;
				case HighlightState.InventoryDragHover:
					superHighLight.SetActive(false);
					break;
			}

			mHighlightState = state;;

			// enable stuff for the new state
			switch(mHighlightState)
			{
				case HighlightState.Default:
					break;
				case HighlightState.Hovering:
					break;
				case HighlightState.Selected:
					// Started by name because StopValidTargetFlashing and StopSelectionEffect stop
					// them by the same strings.
					StartCoroutine("DoSelectionEffect");
					break;
				case HighlightState.ValidTarget:
					StartCoroutine("DoValidTargetFlashing");
					break;
				case HighlightState.GameplayDragHover:
					StartCoroutine("DoValidTargetFlashing");
					break;
				case HighlightState.InventoryDragHover:
					// Puts the shared marker where a dropped item would stack: on the socket if
					// there is one, otherwise on the piece itself.
					Transform stackTransform = StackPositionTransform();
					Vector3 targetPosition = stackTransform.position;
					superHighLight.transform.SetPositionAndRotation(targetPosition, stackTransform.rotation);
					superHighLight.SetActive(true);
					break;
			}
		}
	}

    public virtual bool CanBeSelected()
    {
        return bCanBeSelected;
    }

    /// <summary>
    /// Meta plants are never highlightable. Any other piece that cannot be selected is still
    /// highlightable while it is a valid target.
    /// </summary>
    public bool CanBeHighlighted()
    {
		if (IsMetaPlant())
			return false;		// no selecting on the wonders

        return CanBeSelected() || mHighlightState == HighlightState.ValidTarget;
    }

    public bool IsPlant()
    {
		// Inclusive ranges Plant_03..Plant_08 and Plant_Meta3..Plant_Meta5.
		return ((int)mType >= (int)PieceType.Plant_03 && (int)mType <= (int)PieceType.Plant_08) || ((int)mType >= (int)PieceType.Plant_Meta3 && (int)mType <= (int)PieceType.Plant_Meta5); 
    }

	public bool IsMetaPlant()
    {
		// Also true for any GamePiece_Plant_Meta instance, whatever its mType.
		return ((int)mType >= (int)PieceType.Plant_Meta3 && (int)mType <= (int)PieceType.Plant_Meta5) || this is GamePiece_Plant_Meta; 
    }

	public GameObject GetHoverHighlightPrefab()
	{
		if(pieceDefinition && pieceDefinition.overrideHoverHighlightPrefab)
			return pieceDefinition.overrideHoverHighlightPrefab;

		return GardenGame.Instance().hoverHighlightPrefab;
	}

	/// <summary>
	/// The recycle call also uses this method. The pool key therefore matches the one the marker
	/// was fetched with, as long as pieceDefinition has not changed.
	/// </summary>
	public GameObject GetValidTargetPrefab()
	{
		if(pieceDefinition && pieceDefinition.overrideValidTargetPrefab)
			return pieceDefinition.overrideValidTargetPrefab;

		return GardenGame.Instance().validTargetHighlightPrefab;
	}

	protected virtual IEnumerator DoValidTargetFlashing()
	{
		if(myHighlightPiece != null)
		{
			Debug.LogError("Error! starting valid target flashing while we already have a target.", myHighlightPiece);
		}

		myHighlightPiece = ObjectPools.Instance().GetGeneric(GetValidTargetPrefab());
		myHighlightPiece.name = "ValidTargetHighlight";

		Vector3 stackPosition = transform.position;
		Quaternion stackRotation = transform.rotation;

        // The StackHeight offset applies only when there is no socket; a socket's pose replaces it
        // below.
        stackPosition = this.transform.position + new Vector3(0, StackHeight(), 0);
        stackRotation = transform.rotation;

		if(stackedObjectSocket)
		{
			stackPosition = stackedObjectSocket.position;
			stackRotation = stackedObjectSocket.rotation;
		}

		myHighlightPiece.transform.position = stackPosition;
		myHighlightPiece.transform.rotation = stackRotation;

		while(true)
		{
			// Maps the sine of time×5 into 0..1. At the peak (pct 1), X and Z scale to 0.5 for a
			// plain valid target and 0.9 while drag-hovered; at the trough they scale to 0.3 and
			// 0.7. Y keeps its scale.
			float pct = (Mathf.Sin(Time.time * 5.0f) + 1.0f) / 2.0f;

			if(CurrentState != HighlightState.ValidTarget)
			{
				pct = Mathf.Lerp(0.7f, 0.9f, pct);	// when hovering, pulse more
			}
			else
			{
				pct = Mathf.Lerp(0.3f, 0.5f, pct);	// normal
			}
			
			myHighlightPiece.transform.localScale = new Vector3(pct, myHighlightPiece.transform.localScale.y, pct);

			yield return null;
		}
	}

	protected virtual void StopValidTargetFlashing()
	{
		StopCoroutine("DoValidTargetFlashing");
		RecycleHighlightPiece();
	}

	public void RecycleHighlightPiece()
	{
		if(myHighlightPiece)
		{
			ObjectPools.Instance().RecycleGeneric(GetValidTargetPrefab(), myHighlightPiece);
			myHighlightPiece = null;
		}
	}

	/// <summary>
	/// Stretches the piece vertically between 1 and 1.5 with the cosine of elapsed time. At time 0,
	/// (cos 0 + 1)/2 = 1, so the scale starts at 1.5. StopSelectionEffect restores a scale of one.
	/// </summary>
	IEnumerator DoSelectionEffect()
	{
        float time = 0;
		while(true)
        {
            Transform t = transform;
            float scale = Mathf.Lerp(1.0f, 1.5f, (Mathf.Cos(time * 10) + 1) / 2);
            t.localScale = new Vector3(1, scale, 1);
            yield return null;
            time += Time.deltaTime;
        }
	}

	void StopSelectionEffect()
	{
		StopCoroutine("DoSelectionEffect");
		transform.localScale = Vector3.one;
	}

	Renderer[] ChildRenderers()
	{
		return gameObject.GetComponentsInChildren<Renderer>();
	}

    /// <summary>
    /// Only direct children of the socket, or of the transform when there is no socket, are
    /// searched. Returns the first one tagged Stacked, or null if no such child exists or it has no
    /// GamePiece.
    /// </summary>
    public GamePiece StackedGamePiece()
    {
        GameObject stackObject = null;
		Transform searchRoot = stackedObjectSocket ? stackedObjectSocket : transform;
        for(int i = 0; i < searchRoot.childCount; i++)
        {
		    Transform child = searchRoot.GetChild(i);
			if(child.CompareTag(TAG_STACKED))
			{
				stackObject = child.gameObject;
				break;
			}
        }

        return stackObject ? stackObject.GetComponent<GamePiece>() : null;
    }

    /// <summary>
    /// Climbs while each parent has a GamePiece and returns the last one found; a piece whose
    /// parent is not a GamePiece returns itself. A parent without a GamePiece ends the climb, even
    /// if another GamePiece sits higher.
    /// </summary>
    public GamePiece ParentMostGamePiece()
    {
        GamePiece testP = this;
        GamePiece parentP = null;

        do
        {
            parentP = testP.transform.parent ? testP.transform.parent.GetComponent<GamePiece>() : null;
            testP = parentP ? parentP : testP; 

        } while(parentP != null);

        return testP;
    }

	/// <summary>
	/// Tags the object Stacked so that StackedGamePiece finds it, reparents it under
	/// StackPositionTransform and calls NotifyChildAdded. With setPosition, it snaps to the socket
	/// pose, or to StackHeight above this piece when there is no socket. Without setPosition,
	/// SetParent keeps its world pose.
	/// </summary>
	public void SetStackedGamePiece(GameObject stackedPiece, bool setPosition = false)
	{
		stackedPiece.tag = TAG_STACKED;

		var finalParent = StackPositionTransform();

		if(setPosition)
        {
			if(stackedObjectSocket)
			{
				stackedPiece.transform.position = stackedObjectSocket.position;
				stackedPiece.transform.rotation = stackedObjectSocket.rotation;
				finalParent = stackedObjectSocket;
			}
			else
			{
				Vector3 pos = transform.position;
				pos.y += StackHeight();

				stackedPiece.transform.position = pos;
			}
		}

		stackedPiece.transform.SetParent(finalParent);

        GamePiece other = stackedPiece.GetComponent<GamePiece>();
        if (other)
        {
            NotifyChildAdded(other);
        }
	}

	public float StackHeight()
	{
		return pieceDefinition ? pieceDefinition.stackHeight : 0;
	}

	public Transform StackPositionTransform()
	{
		return stackedObjectSocket ? stackedObjectSocket : transform;
	}

    //interactions
    public virtual bool CanInteractWith(GamePiece other)
    {
        // Certain pieces are able to interact with others
        switch(mType)
        {
			case PieceType.Water:
                // the water cannot interact with things, but can be interacted with
                return false; 
			case PieceType.RollingStone:
				return other.mType == PieceType.Test || other.IsPlant();
            default:
                // by default, you  cannot interactw ith things
                return false;
        }
    }

    /// <summary>
    /// Water spawns the board's water prefab at the other piece's cell on myGrid. A rolling stone
    /// moves itself onto the other piece's cell over 0.3 seconds, and BoardHandler's rock callback
    /// runs when it arrives.
    /// </summary>
    public virtual void DoInteraction(GamePiece other)
    {
        switch(mType)
        {
            case PieceType.Water:
            {
                // This water must be going on top of someone, because it says it can interact
                GridCoordAxial otherGridLoc = other.gridLocation;
                GamePiece otherP = myGrid.SpawnGamePiece(otherGridLoc, BoardHandler.Instance().gameDef.mWaterPrefab);
				AudioManager.Instance().Event_WaterPlaced(otherP);
                break;
            }
            case PieceType.RollingStone:
            {
				AudioManager.Instance().Event_RollStone(transform.position);
                BoardHandler.Instance().MoveStackedObject(this, other.gridLocation, 0.3f, BoardHandler.Instance().OnRockFinishedMove);
                break;
            }
        }
    }

    //---------- Logic Functions ----------//
	public virtual bool IsMaturePlant()
	{
		return false; // default behavior - we aren't a plant. Plants can override this.
	}

	/// <summary>
	/// A rabbit hole removes itself from ownerGrid and has the board spawn a rabbit at its cell;
	/// other types do nothing here.
	/// </summary>
	public virtual void TurnEnded(HexGrid ownerGrid)
	{
		switch(mType)
		{
		case PieceType.RabbitHole:
		{
			ownerGrid.DestroyGridObject(gameObject);
			BoardHandler.Instance().SpawnARabbit(this.gridLocation);
			break;
		}
		}
	}

	// return true if the Inventory item is valid to place on this piece
	public virtual bool PrefabCheckIsValidDragTarget(GamePiece target)
	{
		return true;
	}

	/// <summary>
	/// Accepts a drop only when this object is active in the hierarchy, nothing is stacked on it,
	/// the definition lists this type or lists no types, and the spawn prefab's
	/// PrefabCheckIsValidDragTarget agrees. For example, a definition whose list holds only Water
	/// is refused on an empty piece of any other type.
	/// </summary>
	public virtual bool IsValidDragTargetFor(GamePieceDefinition pieceDef)
	{
		// if we're inactive we can't accept drops
		bool myGoIsActive = gameObject.activeInHierarchy;

		// does anything exist on this square? 
		bool otherPieceExistsOnSquare = StackedGamePiece() != null;
		
		// Is there a target registerd that this work? if not, by default we accept all targets
		bool pieceDefinitionAcceptsTarget = pieceDef.inventoryPlacementPieceTypes == null || pieceDef.inventoryPlacementPieceTypes.Count == 0 || pieceDef.inventoryPlacementPieceTypes.Contains(mType);

		// now do the extra pice level valid target
		pieceDefinitionAcceptsTarget = pieceDefinitionAcceptsTarget && pieceDef.spawnPrefab.PrefabCheckIsValidDragTarget(this);

		bool isValid = myGoIsActive && !otherPieceExistsOnSquare && pieceDefinitionAcceptsTarget;

		return isValid;
	}

	/// <summary>
	/// The action lists run as coroutines on ActionObjectEngine, not on this piece. TurnFinished
	/// reaches TurnEnded in this same call, without waiting for those lists.
	/// </summary>
	public virtual void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		if(pieceDefinition != null && pieceDefinition.eventActions != null)
		{
			ActionObjectEngine.Instance().StartCoroutine(ExecuteAOL(type, customEventName));
		}

		switch(type)
		{
			case GameplayEventType.TurnFinished:
				TurnEnded(ownerGrid);
				break;


		}
	}

	/// <summary>
	/// Wraps the engine's coroutine in Increment/DecrementActionCount, so the busy checks stay true
	/// until it finishes. A null coroutine releases the count at once.
	/// </summary>
	IEnumerator ExecuteAOL(GameplayEventType type, string customEventName)
	{
		IncrementActionCount();
		var coroutine = ActionObjectEngine.Instance().ExecuteAOLForGameplayEvent(type, pieceDefinition.eventActions, this, customEventName);
		if(coroutine != null)
		{
			yield return coroutine;
		}
		DecrementActionCount();
	}

	public bool IsRunningActionObject()
	{
		// Unity's overloaded null comparison makes a destroyed piece report false here instead of
		// throwing on gameObject.
		return this != null && gameObject != null && numActionObjectsRunning > 0;
	}

	public static bool AnyGamePieceRunningActionObject()
	{
		return globalNumActionsRunning > 0;
	}

	public virtual void NotifyChildAdded(GamePiece childPiece)
	{
	}

	public virtual void NotifyChildRemoved(GamePiece childPiece)
	{
	}

	/// <summary>
	/// Spawns the dragged definition's prefab at this cell on WorldInteraction's current grid,
	/// queues a player action, then clears the highlight.
	/// </summary>
	public void DoDragRelease(GamePieceDefinition draggedPieceDef)
	{
		WorldInteraction.Instance().currentGrid.SpawnGamePiece(gridLocation, draggedPieceDef.spawnPrefab, true);
		WorldInteraction.Instance().QueuePlayerDidAction();
		SetHighlightState(HighlightState.Default);
	}

	public GameObject GetDragHoverPreviewPrefab(GamePieceDefinition draggedPieceDef)
	{
		return null;
	}

	/// <summary>
	/// Releases one pending action count, unregisters the drag destination if WorldInteraction
	/// still exists, and returns any pooled marker.
	/// </summary>
	public void OnDestroy()
	{
		if(numActionObjectsRunning > 0)
		{
			DecrementActionCount();
		}

		if(WorldInteraction.Instance())
		{
			WorldInteraction.Instance().RemoveDragDestination(transform);
		}

		if(myHighlightPiece)
		{
			RecycleHighlightPiece();
		}
	}

	/// <summary>
	/// Checks the six neighbours and pairs this piece with the first Griefer that is not already
	/// leaving. StartCoroutine runs DoFriendCollide up to its first yield straight away, so both
	/// flags are set before this returns and each piece collides at most once.
	/// </summary>
	protected void CheckForAdjacentCreature()
	{
		if(mGoingAway)
		{
			//already in the process of removing me, do not further process this
			return;
		}

		GamePiece[] adjacentResults = new GamePiece[6];
		myGrid.GetAdjacentPieces(gridLocation, adjacentResults);

		for(int i=0;i<6;i++)
		{
			if(adjacentResults[i] != null && adjacentResults[i].mType == PieceType.Griefer && !adjacentResults[i].mGoingAway)
			{
				StartCoroutine(DoFriendCollide(adjacentResults[i]));
				return;
			}
		}
	}

	/// <summary>
	/// Raises the global counter directly rather than through IncrementActionCount, so
	/// AnyGamePieceRunningActionObject reports busy through the 0.6-second pause and both
	/// grieferCollide events. The counter drops as soon as the half-second turns to face each other
	/// start, without waiting for them to finish.
	/// </summary>
	protected IEnumerator DoFriendCollide(GamePiece other)
	{
		other.mGoingAway = true;
		mGoingAway = true;

		//hold off the main game
		globalNumActionsRunning++;

		if(Debug.isDebugBuild)
		{
			Debug.Log("Friend collide. Me: " + this.gameObject.name +  " other: " +  other.gameObject.name);
		}

		yield return new WaitForSeconds(0.6f);

		EvergardenStats.UnlockAchievement("RemovePestFriendship");

		OnGameplayEvent(GameplayEventType.grieferCollide, myGrid);		//fire the event on me
		other.OnGameplayEvent(GameplayEventType.grieferCollide, myGrid);	//fire the event on the other

		float duration = 0.5f;

		Vector3 toOther = (other.transform.position - transform.position).normalized;

		Quaternion myRot = Quaternion.LookRotation(toOther);
		Quaternion otherRot = Quaternion.LookRotation(-toOther);

		transform.DORotate(myRot.eulerAngles, duration).SetEase(Ease.InOutQuad);
		other.transform.DORotate(otherRot.eulerAngles, duration).SetEase(Ease.InOutQuad);

		globalNumActionsRunning--;
		yield break;
	}

}
