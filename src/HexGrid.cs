/*
 * Maps axial hex coordinates to the root GameObject on each tile. Further pieces are stacked as
 * tagged children under a piece's stack transform, and lookups, iteration, spawning and
 * destruction all go through that dictionary and walk the stack chain upward. GridInitialize
 * rebuilds the dictionary from the direct children, so lookups only reflect scene objects after it
 * has run. Gameplay events are dispatched as a coroutine that waits for each piece's action to
 * finish before moving on. Monoliths linked into a cycle are merged: the tiles they enclose are
 * highlighted, stacked plants are upgraded, and the members are replaced by one higher-level
 * monolith that carries their summed points plus half.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class HexGrid : MonoBehaviour {

	public float heightIncrement = 0.25f;

	public GameObject[] editorPrefabs;
	public GameObject editorCurrentPrefab;
	public int editorPrefabIndex;
	[NonSerialized]
	public Vector3 editorSnapPos;

	[NonSerialized]
	public List<GamePiece_Monolith> mMonoliths = new List<GamePiece_Monolith>();
	List<GamePiece_Monolith> mAwaitingLoopCheck = new List<GamePiece_Monolith>();
	List<GamePiece_Monolith> mInLoop = new List<GamePiece_Monolith>();
	[NonSerialized]
	public List<MonolithBeam> mBeams = new List<MonolithBeam>();
	/// <summary>
	/// Running point total used only inside CombineMonoliths, which sets it to 0 before summing and
	/// again when it finishes.
	/// </summary>
	public int mCombinedMonolithValue = 0;
	bool mCheckingLoops = false;
	bool runningActionObjects;

	/// <summary>
	/// Holds only the root object of each tile; stacked objects are reached through their parents
	/// and are never keys here.
	/// </summary>
	public Dictionary<GridCoordAxial, GameObject> gridLookup = new Dictionary<GridCoordAxial, GameObject>();

	public PrefabOptimizationRuleset prefabHeightReplacementRules;
	/// <summary>
	/// Overwrites any existing entry at gridPos without destroying the previous object. SetParent
	/// with true keeps the world position unless setPositionInWorld snaps it to the hex centre and
	/// resets the rotation.
	/// </summary>
	public void AddObjectToGrid(GameObject obj, GridCoordAxial gridPos, bool setPositionInWorld = false)
	{
		obj.transform.SetParent(this.transform, true);
		this.gridLookup[gridPos] = obj;
		GamePiece gp = obj.GetComponent<GamePiece>();
		if(gp)
		{
			gp.gridLocation = gridPos;
		}
		if(setPositionInWorld)
		{
			obj.transform.localPosition = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(gridPos), GridUtilities.GRID_RADIUS);
			obj.transform.localRotation = Quaternion.identity;
		}
	}
	/// <summary>
	/// Removes only the dictionary entry; the object stays in the scene under the grid. Returns
	/// null for an empty tile.
	/// </summary>
	public GameObject RemoveObjectAt(GridCoordAxial gridPos)
	{
		GameObject outObj;
		if(this.gridLookup.TryGetValue(gridPos, out outObj))
		{
			this.gridLookup.Remove(gridPos);
			return outObj;
		}
		return null;
	}



	/// <summary>
	/// With getStackedObject set, the top of the tile's stack is returned instead of the root.
	/// </summary>
	public GameObject GetObjectAt(GridCoordAxial gridPos, bool getStackedObject = false)
	{
		GameObject obj;
		if (this.gridLookup.TryGetValue(gridPos, out obj))
		{
			if (getStackedObject)
			{
				return GetTopMostObject(obj);
			}
			return obj;
		}
		return null;
	}

	/// <summary>
	/// Looks only one level deep: the first direct child tagged TAG_STACKED under the piece's
	/// StackPositionTransform, or under the object's own transform when it has no GamePiece.
	/// </summary>
	public GameObject GetStackedObject(GameObject baseObj)
	{
		GamePiece baseGamePiece = baseObj.GetComponent<GamePiece>();
		Transform searchRoot = baseGamePiece ? baseGamePiece.StackPositionTransform() : baseObj.transform;
		for(int i = 0; i < searchRoot.childCount; i++)
		{
			if(searchRoot.GetChild(i).CompareTag(GamePiece.TAG_STACKED))
			{
				return searchRoot.GetChild(i).gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Follows the stack chain upward. For root A holding B, which holds C, it returns C; a null
	/// input returns null.
	/// </summary>
	public GameObject GetTopMostObject(GameObject obj)
	{
		GameObject ret = obj;
		while(ret)
		{
			GameObject stackedObj = GetStackedObject(ret);
			if(stackedObj)
			{
				ret = stackedObj;
			}
			else
			{
				break;
			}
		}
		return ret;
	}

	public GamePiece GetGamePieceAt(GridCoordAxial gridPos, bool getStacked = false)
	{
		GameObject obj = GetObjectAt(gridPos, getStacked);
		return obj ? obj.GetComponent<GamePiece>() : null;
	}




	public delegate void GamePieceOperation(GamePiece gamePiece);
	public delegate void ListItemOperation(GameObject obj);
	/// <summary>
	/// With topmostOnly, a root is passed to func only if nothing is stacked on it. With
	/// includeStacked, every stacked object above it is passed as well. So for A holding B, setting
	/// both flags calls func(B) only.
	/// </summary>
	public void IterateGridObjects(bool includeStacked, bool topmostOnly, ListItemOperation func)
	{
		foreach(KeyValuePair<GridCoordAxial, GameObject> entry in this.gridLookup)
		{
			if(!topmostOnly || GetTopMostObject(entry.Value) == entry.Value)
			{
				func(entry.Value);
			}
			
			if(includeStacked)
			{
				GameObject stacked = entry.Value;
				while(stacked != null)
				{
					stacked = GetStackedObject(stacked);
					if(stacked)
					{
						func(stacked);
					}
				}
			}
		}
	}

	/// <summary>
	/// Roots without a GamePiece are skipped together with their whole stack. A stacked object
	/// without one is skipped, but the walk continues above it.
	/// </summary>
	public void IterateGridGamePieces(bool includeStacked, bool topmostOnly, GamePieceOperation func)
	{
		foreach(KeyValuePair<GridCoordAxial, GameObject> entry in this.gridLookup)
		{
			GamePiece baseGamePiece = entry.Value ? entry.Value.GetComponent<GamePiece>() : null;

			if(baseGamePiece)
			{
				if(!topmostOnly || GetTopMostObject(baseGamePiece.gameObject) == entry.Value)
				{
					func(baseGamePiece);
				}
			
				if(includeStacked)
				{
					GameObject stacked = baseGamePiece.gameObject;
					while(stacked != null)
					{
						stacked = GetStackedObject(stacked);
						GamePiece stackedOp = stacked ? stacked.GetComponent<GamePiece>() : null;
						
						if(stackedOp)
						{
							func(stackedOp);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// TOP visits the top of each stack, BOTTOM visits only roots, and EVERYTHING visits each root
	/// and then its stacked pieces upward.
	/// </summary>
	public enum PieceFilter
	{
		TOP,
		EVERYTHING,
		BOTTOM
	}
	/// <summary>
	/// TOP and BOTTOM make at most one call per tile.
	/// </summary>
	public void IterateGridGamePieces(PieceFilter filter, GamePieceOperation func)
	{
		foreach(KeyValuePair<GridCoordAxial, GameObject> entry in this.gridLookup)
		{
			GamePiece baseGamePiece = entry.Value ? entry.Value.GetComponent<GamePiece>() : null;

			if(baseGamePiece)
			{
				if(filter == PieceFilter.TOP)
				{
					GameObject topMosgObj = GetTopMostObject(baseGamePiece.gameObject);
					GamePiece topmostGamePiece = topMosgObj ? topMosgObj.GetComponent<GamePiece>() : null;
					if(topmostGamePiece)
					{
						func(topmostGamePiece);
					}
				}
				else if(filter == PieceFilter.BOTTOM)
				{
					func(baseGamePiece);
				}
				else
				{
					GameObject stacked = baseGamePiece.gameObject;
					func(baseGamePiece);

					while(stacked != null)
					{
						stacked = GetStackedObject(stacked);
						GamePiece stackedOp = stacked ? stacked.GetComponent<GamePiece>() : null;
						
						if(stackedOp)
						{
							func(stackedOp);
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Converts axial to cube to grid-local, then to world space. On an occupied tile, y is
	/// replaced by the root object's height so a new piece lines up with it.
	/// </summary>
	public Vector3 CalculateObjectWorldPosForGridPosition(GridCoordAxial gridPosition)
	{
		GridCoordCube cubeCoordinate = GridUtilities.ConvertAxialToCube(gridPosition);
		Vector3 worldPos = GridUtilities.CubeToPosition(cubeCoordinate, GridUtilities.GRID_RADIUS);	//local position relative to the grid;
		Vector3 adjustedWorldPos = transform.TransformPoint(worldPos);
		GameObject obj = GetObjectAt(gridPosition, false);
		if(obj)
		{
			adjustedWorldPos.y = obj.transform.position.y;
		}
		return	adjustedWorldPos;
	}



	
	/// <summary>
	/// outPieces needs at least six slots. Each slot gets the topmost piece on that neighbour or
	/// null, in the order GetAdjacentAxialLocations returns.
	/// </summary>
	public void GetAdjacentPieces(GridCoordAxial myLocation, GamePiece[] outPieces)
	{
		GridCoordAxial[] outLocations = new GridCoordAxial[6];
		GridUtilities.GetAdjacentAxialLocations(myLocation, outLocations);

		for(int i = 0; i < 6; i++)
		{
			GridCoordAxial adjacentLocation = outLocations[i];
			GamePiece adjacentPiece = this.GetGamePieceAt(adjacentLocation, true);

			outPieces[i] = adjacentPiece;
		}
	}

	/// <summary>
	/// Like GetAdjacentPieces but yields root objects, whether or not they carry a GamePiece.
	/// </summary>
	public void GetAdjacentRootGameObjects(GridCoordAxial myLocation, GameObject[] outGameObjects)
	{
		GridCoordAxial[] outLocations = new GridCoordAxial[6];
		GridUtilities.GetAdjacentAxialLocations(myLocation, outLocations);

		for(int i = 0; i < 6; i++)
		{
			GridCoordAxial adjacentLocation = outLocations[i];
			GameObject adjacentObject = this.GetObjectAt(adjacentLocation, false);

			outGameObjects[i] = adjacentObject;
		}
	}
	public bool HasObjectAt(GridCoordAxial pieceLocation)
	{
		return this.gridLookup.ContainsKey(pieceLocation);
	}
	/// <summary>
	/// Empties only the dictionary; no object is destroyed.
	/// </summary>
	public void Clear()
	{
		this.gridLookup.Clear();
	}
	/// <summary>
	/// Every GamePiece in a direct child's hierarchy, stacked ones included, receives the
	/// coordinate computed from that child's local position.
	/// </summary>
	public void SetAllChildGamePieceCoordinates()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Vector3 rootPosLocal = transform.GetChild(i).localPosition;
			
			GamePiece[] gamePieces = transform.GetChild(i).GetComponentsInChildren<GamePiece>();
			foreach(GamePiece g in gamePieces)
			{
				GridCoordAxial gridCoord = GridUtilities.PositionToAxial(rootPosLocal, GridUtilities.GRID_RADIUS);
				g.gridLocation = gridCoord;
			}
		}
	}

	
	/// <summary>
	/// Uses each piece's stored gridLocation, not its position. The first child found at a
	/// coordinate wins; later ones are logged and left out, and children without a GamePiece are
	/// ignored. myGrid is set only on direct children here.
	/// </summary>
	public void GridInitialize()
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log("Initializing Grid", this.gameObject);
		}
		this.gridLookup.Clear();

		for (int i = 0; i < transform.childCount; i++)
		{
			GamePiece gamePiece = transform.GetChild(i).GetComponent<GamePiece>();
			if(gamePiece)
			{
				gamePiece.myGrid = this;
				if(this.gridLookup.ContainsKey(gamePiece.gridLocation))
				{
					GameObject conflictingObj = this.gridLookup[gamePiece.gridLocation];
					Debug.Log("Warning: Initializing grid, and there's already an object at this grid location: " 
					                + gamePiece.gridLocation, gamePiece.gameObject);
					Debug.LogWarning("Existing piece at this location: " + conflictingObj.name, conflictingObj);
				}
				else
				{
					this.gridLookup.Add(gamePiece.gridLocation, transform.GetChild(i).gameObject);
				}
			}
		}


		// Runs only after every root is registered, so any lookup made during PostSpawnInit sees
		// the complete dictionary.
		IterateGridGamePieces(PieceFilter.EVERYTHING, delegate(GamePiece gamePiece) 
		                      {
					gamePiece.PostSpawnInit(this);
		});
	}

	public static void StaticReset()
	{
		dispatchHelper.Clear();
	}
	/// <summary>
	/// Static, so shared by every grid. The bool value is unused and the dictionary acts as a set;
	/// it is emptied when a dispatch finishes.
	/// </summary>
	static Dictionary<GamePiece, bool> dispatchHelper = new Dictionary<GamePiece, bool>();	//Needed because stacked objects can be referenced twice, by their parent AND the actual object list

	/// <summary>
	/// Returns the Coroutine so a caller can yield on it until every piece has handled the event.
	/// </summary>
	public Coroutine DispatchGameplayEvent(GameplayEventType type, string customEventName = null)
	{
		return StartCoroutine(DispatchGameplayEvent_Internal(type, customEventName));
	}
	/// <summary>
	/// Handles pieces strictly one at a time. Each root gets the event and is waited on frame by
	/// frame until its action object stops, then its stack is handled the same way upward. Adding
	/// or removing grid entries while this is suspended makes the dictionary enumeration throw when
	/// it resumes.
	/// </summary>
	IEnumerator DispatchGameplayEvent_Internal(GameplayEventType type, string customEventName)
	{
		foreach(KeyValuePair<GridCoordAxial, GameObject> entry in this.gridLookup)
		{
			GamePiece gamePiece = entry.Value.GetComponent<GamePiece>();
			if(gamePiece)
			{
				gamePiece.OnGameplayEvent(type, this, customEventName);
				while(gamePiece.IsRunningActionObject())
				{
					yield return null;
				}

				GamePiece stacked = gamePiece.StackedGamePiece();
				while(stacked != null)
				{
					// A stacked piece already handled in this dispatch is not sent the event
					// again, but the walk still continues above it.
					if(!dispatchHelper.ContainsKey(stacked))
					{
						dispatchHelper.Add(stacked, true);
						stacked.OnGameplayEvent(type, this, customEventName);
						while(stacked.IsRunningActionObject())
						{
							yield return null;
						}
					}
					if(stacked != null)
						stacked = stacked.StackedGamePiece();
				}
			}
		}
		dispatchHelper.Clear();
	}

	/// <summary>
	/// Does not touch gridLookup. Order: optionally detach the stacked child, notify the board,
	/// send Destroyed, unparent and destroy with delay, reattach the child, then tell the parent
	/// piece.
	/// </summary>
	public void DestroyGridObject(GameObject obj, bool preserveStackedObjects = false, float destroyDelay = 0.0f) 
	{
		GamePiece gamePiece = obj.GetComponent<GamePiece>();

		GameObject stacked = null;
		if(preserveStackedObjects)
		{
			stacked = GetStackedObject(obj);
			if(stacked)
			{//Preserve stacked objects, by cleaving them from their parent
				// Detaching is required because destroying a GameObject also destroys its
				// children.
				stacked.transform.parent = null;
			}
		}
		if(gamePiece && BoardHandler.Instance())
		{
			BoardHandler.Instance().NotifyPieceRemoved(gamePiece);
		}

		// Captured before the SetParent(null) below, which would lose it.
		Transform parentTransform = obj.transform.parent;
		GamePiece parentGamePiece = (parentTransform ? parentTransform.GetComponent<GamePiece>() : null);
		if(gamePiece)
		{
			gamePiece.OnGameplayEvent(GameplayEventType.Destroyed, gamePiece.myGrid, null);
		}

		// Unparenting at once removes obj from its former parent's children even while
		// destroyDelay keeps it alive.
		obj.transform.SetParent(null);
		GameObject.Destroy(obj, destroyDelay);

		if(stacked)
		{//Reconnect the cleaved stacked object
			// The preserved object takes obj's place under obj's former parent and keeps its
			// TAG_STACKED tag.
			stacked.transform.parent = parentTransform;
		}

		if(parentGamePiece && gamePiece)
		{
			parentGamePiece.NotifyChildRemoved(gamePiece);
		}
	}

	/// <summary>
	/// Without createdAsStacked, the tile's root is replaced and any separate top piece survives.
	/// For soil S holding plant P, spawning rock R detaches P, destroys S, registers R, and
	/// re-stacks P on R. With createdAsStacked, the new piece goes on top of the current stack.
	/// </summary>
	public GamePiece SpawnGamePiece(GridCoordAxial targetLocation, GamePiece prefab, bool createdAsStacked = false, int overridePointVal = 0)
	{
		GameObject preexistingObj = this.GetObjectAt(targetLocation, false);	//get the obj or the base obj
		GamePiece preexistingBaseGamePiece = preexistingObj ? preexistingObj.GetComponent<GamePiece>() : null;
		GamePiece preexistingTopMostGamePiece = preexistingObj != null ? this.GetTopMostObject(preexistingObj).GetComponent<GamePiece>() : null;
		// Null here means the tile has no separate stacked piece above its root.
		if(preexistingTopMostGamePiece == preexistingBaseGamePiece)
		{
			preexistingTopMostGamePiece = null;
		}

		// Falls back to the grid's own height when the tile is empty.
		float spawnHeight = this.transform.position.y;

		if(preexistingObj)
		{
			spawnHeight = preexistingObj.transform.position.y;

			if(preexistingTopMostGamePiece && !createdAsStacked)
			{
				preexistingTopMostGamePiece.gameObject.transform.parent = null;//Disconnect any old stacked objects
			}

			if(!createdAsStacked)
			{
				// Unlike DestroyGridObject, this sends no Destroyed event or board notification
				// for the replaced root; its dictionary entry is overwritten by AddObjectToGrid
				// below.
				GameObject.DestroyObject(preexistingObj);
			}
		}
	
		Vector3 spawnPosition = this.CalculateObjectWorldPosForGridPosition(targetLocation);
		
		spawnPosition.y = spawnHeight;

		GameObject newObject = GameObject.Instantiate(prefab.gameObject, spawnPosition, this.transform.rotation);

		GamePiece newPiece = newObject.GetComponent<GamePiece>();
		newPiece.transform.parent = this.transform;
		newPiece.gridLocation = targetLocation;

		if(createdAsStacked)
		{
			GameObject baseObject = preexistingTopMostGamePiece ? preexistingTopMostGamePiece.gameObject : preexistingObj;
			this.StackObject(baseObject, newPiece.gameObject);
		}
		else
		{
			this.AddObjectToGrid(newPiece.gameObject, targetLocation);
			if(preexistingTopMostGamePiece)
			{
				newPiece.SetStackedGamePiece(preexistingTopMostGamePiece.gameObject, false);
			}
		}

		newPiece.PostSpawnInit(this);

		newPiece.OnGameplayEvent(GameplayEventType.Spawned, this, null);

		if(BoardHandler.Instance())
		{
			BoardHandler.Instance().NotifyPieceAdded(newPiece, targetLocation, overridePointVal);
		}

		return newPiece;
	}

	// Every piece spawns inactive, the one PieceState there is, so the state needs nothing more.
	public GamePiece SpawnGamePiece(GridCoordAxial targetLocation, GamePiece prefab, bool createdAsStacked, PieceState state)
	{
		return SpawnGamePiece(targetLocation, prefab, createdAsStacked);
	}

	/// <summary>
	/// Without a GamePiece on the base, the child is parented directly to the base transform and
	/// tagged so GetStackedObject finds it there.
	/// </summary>
	public void StackObject(GameObject baseObject, GameObject childObject)
	{
		GamePiece baseGamePiece = baseObject.GetComponent<GamePiece>();
		if(baseGamePiece)
		{
			baseGamePiece.SetStackedGamePiece(childObject, true);
		}
		else
		{
			childObject.transform.parent = baseObject.transform;
			childObject.tag = GamePiece.TAG_STACKED;
		}
	}

	/// <summary>
	/// Appends to outPieces without clearing it, and includes stacked pieces.
	/// </summary>
	public void GetAllGamePiecesWithSpecialTag(string tag, List<GamePiece> outPieces)
	{
		IterateGridGamePieces(PieceFilter.EVERYTHING, delegate (GamePiece piece) 
		                      {
			if(piece.specialTag == tag)
			{
				outPieces.Add(piece);
			}
		});
	}

	/// <summary>
	/// The sort puts monoliths not activated this turn first (false sorts before true), with ties
	/// broken by ascending mAge. Each pass checks the first unprocessed monolith and restarts the
	/// scan; the loop ends once a pass finds every entry processed.
	/// </summary>
	public IEnumerator HandleMonoliths()
	{
		mMonoliths.Sort(delegate (GamePiece_Monolith p1, GamePiece_Monolith p2)
		                {
			int activeThisTurnCompare = p1.mActivatedThisTurn.CompareTo(p2.mActivatedThisTurn);
			if(activeThisTurnCompare == 0)
			{
				return p1.mAge.CompareTo(p2.mAge);
			}
			return activeThisTurnCompare;
		});

		bool processedList = false;
		while(!processedList)
		{
			int i = 0;
			processedList = true;
			while(i < mMonoliths.Count)
			{
				GamePiece_Monolith mono = mMonoliths[i];
				if(mono.mProcessed)
				{
					i++;
					continue;
				}
				processedList = false;
				yield return StartCoroutine(MonolithLoopCheck(mono));
				mono.mProcessed = true;
				// Restarting is needed because a combination removes members from mMonoliths, so
				// index i no longer matches the list.
				i = mMonoliths.Count;
				break;
			}
		}
	}

	/// <summary>
	/// For each neighbour, visited flags are cleared and a cycle search runs back to current. Loop
	/// members are collected once, and unprocessed ones are searched recursively so loops sharing
	/// members merge into one group. With connections listed on both ends, triangle A–B–C from A
	/// gives [A, B] via B and [A, C] via C, so all three are returned. The result is empty when
	/// current lies on no cycle.
	/// </summary>
	List<GamePiece_Monolith> ProcessMonolith(GamePiece_Monolith current)
	{
		List<GamePiece_Monolith> ret = new List<GamePiece_Monolith>();

		foreach(GamePiece_Monolith testLoop in current.mConnected)
		{
			foreach(GamePiece_Monolith m in mMonoliths)
			{
				m.visited = false;
			}
			current.visited = true;
			current.mProcessed = true;

			List<GamePiece_Monolith> inLoop = new List<GamePiece_Monolith>();

			if(CheckCycle(testLoop, current, current, inLoop))
			{
				foreach(GamePiece_Monolith loopMember in inLoop)
				{
					if(!ret.Contains(loopMember))
					{
						ret.Add(loopMember);

						if(!loopMember.mProcessed)
						{
							List<GamePiece_Monolith> temp = ProcessMonolith(loopMember);
							foreach(GamePiece_Monolith tempMem in temp)
							{
								if(!ret.Contains(tempMem))
								{
									ret.Add(tempMem);
								}
							}
						}
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Combines only when the group is non-empty; the final yield adds one frame either way.
	/// </summary>
	IEnumerator MonolithLoopCheck(GamePiece_Monolith parent)
	{
		mCheckingLoops = true;
		List<GamePiece_Monolith> toCombine = ProcessMonolith(parent);
		

		if(toCombine.Count > 0)
		{
			yield return StartCoroutine(CombineMonoliths(toCombine));
		}

		yield return null;
	}


	/// <summary>
	/// The two BoardHandler counters bracket the whole coroutine and return to their earlier values
	/// only when it runs to the end.
	/// </summary>
	IEnumerator CombineMonoliths(List<GamePiece_Monolith> toCombine)
	{
		BoardHandler.Instance().numMonolithActions++;
		BoardHandler.Instance().monolithsCombining++;

		yield return new WaitForSeconds(0.5f);

		// Same ordering as HandleMonoliths, so toCombine[0], whose tile, combinedPrefab and mLevel
		// decide the result, is one not activated this turn, with the lowest mAge.
		toCombine.Sort(delegate (GamePiece_Monolith p1, GamePiece_Monolith p2)
		               {
			int activeThisTurnCompare = p1.mActivatedThisTurn.CompareTo(p2.mActivatedThisTurn);
			if(activeThisTurnCompare == 0)
			{
					return p1.mAge.CompareTo(p2.mAge);
			}
			return activeThisTurnCompare;
		});


		
		GridCoordAxial gridCoord = toCombine[0].gridLocation;

		// Collects, without duplicates, the tiles of every beam with both ends in the group, plus
		// those ends.
		List<GridCoordAxial> covered = new List<GridCoordAxial>();
		foreach(MonolithBeam mb in mBeams)
		{
			if(toCombine.Contains(mb.mMonoA) && toCombine.Contains(mb.mMonoB))
			{
				foreach(GridCoordAxial gca in mb.mCoveredTiles)
				{
					if(!covered.Contains(gca))
					{
						covered.Add(gca);
					}
				}
				if(!covered.Contains(mb.mMonoA.gridLocation))
				{
					covered.Add(mb.mMonoA.gridLocation);
				}
				if(!covered.Contains(mb.mMonoB.gridLocation))
				{
					covered.Add(mb.mMonoB.gridLocation);
				}
			}
		}
		// Row r first, then q, so tiles of the same row sit next to each other in order.
		covered.Sort(delegate (GridCoordAxial p1, GridCoordAxial p2)
		             {
			int rAxisCompare = p1.r.CompareTo(p2.r);
			if(rAxisCompare == 0)
			{
				return p1.q.CompareTo(p2.q);
			}
			return rAxisCompare;
		});

		// Fills the loop's interior row by row. Consecutive tiles (q 1, r 2) and (q 4, r 2) give
		// diff 3; q 1 is already present, so q 2 and q 3 are added in row 2.
		List<GridCoordAxial> toAdd = new List<GridCoordAxial>();
		for(int i = 0; i < covered.Count - 1; i++)
		{
			GridCoordAxial a = covered[i];
			GridCoordAxial b = covered[i + 1];

			if(a.r == b.r)
			{
				int diff = b.q - a.q;
				for(int d = 0; d < diff; d++)
				{
					GridCoordAxial add = new GridCoordAxial(a.q + d, a.r);
					if(!covered.Contains(add))
					{
						toAdd.Add(add);
					}
				}
			}
		}
		covered.AddRange(toAdd);

		List<GameObject> highlights = new List<GameObject>();

		List<GamePiece_Plant> plants = new List<GamePiece_Plant>();

		// Every covered tile with a piece gets a highlight. Only a plant stacked directly on the
		// root is queued for upgrade.
		foreach(GridCoordAxial gca in covered)
		{
			GamePiece gp = GetGamePieceAt(gca, false);
			if(gp)
			{
				GamePiece other = gp.StackedGamePiece();
				if(other != null && other as GamePiece_Plant != null)
				{
					plants.Add((GamePiece_Plant)other);
				}

				GameObject high = GameObject.Instantiate(GardenGame.Instance().patternHighlightPrefab, gp.transform.position, gp.transform.rotation);
				highlights.Add(high);
			}
		}

		// Replaces the plant with nextPlantLevelPrefab, stacked on the same tile, but only when
		// that prefab is itself a plant.
		foreach(GamePiece_Plant old in plants)
		{
			GamePiece nextLevel = old.nextPlantLevelPrefab;
			GridCoordAxial loc = old.gridLocation;
			if(nextLevel != null && nextLevel as GamePiece_Plant != null)
			{
				DestroyGridObject(old.gameObject);

				SpawnGamePiece(loc, nextLevel, true);
			}
		}

		yield return new WaitForSeconds(0.5f);

		foreach(GamePiece_Monolith m in toCombine)
		{
			m.OnGameplayEvent(GameplayEventType.CombineMonoliths, this, null);
		}

		mCombinedMonolithValue = 0;

		GamePiece nextMono = toCombine[0].combinedPrefab.spawnPrefab;

		int level = toCombine[0].mLevel;

		// Each member is summed, then dropped from mMonoliths and from every remaining monolith's
		// connections, so later cycle searches cannot reach it.
		foreach(GamePiece_Monolith m in toCombine)
		{
			mCombinedMonolithValue += m.pointValue;
			

			mMonoliths.Remove(m);

			foreach(GamePiece_Monolith gpm in mMonoliths)
			{
				gpm.mConnected.Remove(m);
			}

			if(mAwaitingLoopCheck.Contains(m))
			{
				mAwaitingLoopCheck.Remove(m);
			}
		}


		// Polls once a frame until no member that still exists is running an action; it always
		// yields at least once.
		bool running = true;
		while(running)
		{
			running = false;
			foreach(GamePiece_Monolith m in toCombine)
			{
				if(m && m.IsRunningActionObject())
				{
					running = true;
				}
			}
			yield return null;
		}

		// Adds half, truncated: 10+20+30 = 60 becomes 90, and 25 becomes 37.
		mCombinedMonolithValue += (int)(mCombinedMonolithValue * 0.5);
		
		// Spawned stacked on the first member's tile, with the total passed to the board and then
		// set on the piece, at one level above that member.
		GamePiece piece = SpawnGamePiece(gridCoord, nextMono, true, mCombinedMonolithValue);
		piece.pointValue = mCombinedMonolithValue;
		GamePiece_Monolith newMono = piece.GetComponent<GamePiece_Monolith>();
		newMono.mLevel = level + 1;

		// Remaining monoliths rebuild their connections now that the group is gone and the new one
		// exists.
		foreach(GamePiece_Monolith m in mMonoliths)
		{
			m.CheckForConnections();
		}

		foreach(GameObject g in highlights)
		{
			GameObject.Destroy(g);
		}


		mCombinedMonolithValue = 0;

		mCheckingLoops = false;
		BoardHandler.Instance().numMonolithActions--;
		BoardHandler.Instance().monolithsCombining--;
	}

	/// <summary>
	/// Depth-first search that never steps straight back to parent. It returns true when a path
	/// reaches start; start is then recorded, and so is each node whose recursion returned true.
	/// The caller must clear visited flags first.
	/// </summary>
	public bool CheckCycle(GamePiece_Monolith current, GamePiece_Monolith parent, GamePiece_Monolith start, List<GamePiece_Monolith> inLoop)
	{
		bool shouldIContinue = false;
		current.visited = true;
		
		foreach(GamePiece_Monolith g in current.mConnected)
		{
			// Reaching start over an edge other than the one just taken closes a loop. The loop
			// continues so other neighbours are still searched.
			if(g != parent && g == start)
			{
				if(inLoop.Contains(g) == false)
				{
					inLoop.Add(g);
				}
				shouldIContinue = true;
				continue;
			}
			// The visited flag stops a node from being expanded twice in one search.
			if(g.visited == false && g != parent)
			{
				if(CheckCycle(g, current, start, inLoop) == true)
				{
					if(inLoop.Contains(current) == false)
					{
						inLoop.Add(current);
					}
					shouldIContinue = true;
				}
			}
		}
		if(!shouldIContinue)	//dead end
		{
			Debug.Log("dead end at " + current.gridLocation.ToString());
		}
		return shouldIContinue;
	}



	/// <summary>
	/// Keys each direct child by its actual position rather than its stored gridLocation, with or
	/// without a GamePiece. The first child found on a tile wins.
	/// </summary>
	public void DebugBuildGrid() 
	{
		this.gridLookup.Clear();

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = this.transform.GetChild(i);
			GridCoordAxial gridPos = CalculateChildGridPos(child);

			if(!this.gridLookup.ContainsKey(gridPos))
			{
				this.gridLookup.Add(gridPos, child.gameObject);
			}
			else
			{
				Debug.Log("Found potential duplicate object in grid: ", child.gameObject);
			}
		}
	}

	/// <summary>
	/// Maps the child's world position into grid-local space, so the grid's own transform is taken
	/// into account.
	/// </summary>
	public GridCoordAxial CalculateChildGridPos(Transform child)
	{
		return GridUtilities.PositionToAxial(this.transform.InverseTransformPoint(child.position), GridUtilities.GRID_RADIUS);
	}
}
