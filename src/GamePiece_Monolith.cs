/*
 * Runs a monolith piece: once activated, it links by beams to matching monoliths along straight
 * hex lines and can drop a reward drawn from powerups the player holds. DoActivate flags a pending
 * activation and raises the piece's action count. Update waits for the "spawnComplete" variable,
 * then a coroutine waits for the board to go idle, marks the piece activated, registers it in the
 * grid's monolith list and searches for connections. Beams live in the grid's shared mBeams list,
 * and each link is also mirrored in both monoliths' mConnected lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_Monolith : GamePiece
{
	public GamePieceDefinition rewardItem;

	private bool activated;

	public int mLevel = 1;
	public Transform activationObjectRoot;

	public List<GamePieceDefinition> possibleRewards = new List<GamePieceDefinition>();

	/// <summary>
	/// Monoliths joined to this one by a beam; beam creation adds entries on both sides and beam
	/// removal takes them off both sides.
	/// </summary>
	public List<GamePiece_Monolith> mConnected = new List<GamePiece_Monolith>();

	public GameObject beamPrefab;

	public GamePieceDefinition combinedPrefab;

	public Transform[] connectionPoints;

	private List<GameObject> beamRenders = new List<GameObject>();

	public bool visited;

	public bool pendingActivation;

	/// <summary>
	/// Number of PlayerActionExecuted events seen since this piece existed.
	/// </summary>
	public int mAge;

	/// <summary>
	/// Set by DoActivate and cleared when the round finishes.
	/// </summary>
	public bool mActivatedThisTurn;

	public bool mProcessed;

	/// <summary>
	/// Reward chosen by TryPowerupRewardSpawn and dropped, then cleared, by DoPowerupRewardSpawn,
	/// so the two must run in that order.
	/// </summary>
	private GamePieceDefinition mPendingRewardSpawn;

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		if (type == GameplayEventType.CombineMonoliths)
		{
			CleanupBeams();
		}
		if (type == GameplayEventType.Spawned)
		{
			// Counts an in-flight monolith action that AnyMonolithActionRunning reports;
			// OnSpawnFinished takes it back off.
			BoardHandler.Instance().numMonolithActions++;
			// A monolith placed on a tile that an existing beam passes over cuts that beam.
			CheckForBrokenBeams();
			EvergardenStats.UpdateStat("TotalMonoliths", 1, EvergardenStats.StatType.CUMULATIVE);
			EvergardenStats.UpdateStat("TotalMonoliths", 1, EvergardenStats.StatType.ROUND_HIGHEST);
			if (mLevel == 1)
			{
				EvergardenStats.UpdateStat("L1MonolithsCreated", 1, EvergardenStats.StatType.CUMULATIVE);
				EvergardenStats.UpdateStat("L1MonolithsCreated", 1, EvergardenStats.StatType.ROUND_HIGHEST);
			}
			if (mLevel == 2)
			{
				EvergardenStats.UpdateStat("L2MonolithsCreated", 1, EvergardenStats.StatType.CUMULATIVE);
				EvergardenStats.UpdateStat("L2MonolithsCreated", 1, EvergardenStats.StatType.ROUND_HIGHEST);
			}
			// Levels 3 and above all count under the level 3 stat.
			if (mLevel >= 3)
			{
				EvergardenStats.UpdateStat("L3MonolithsCreated", 1, EvergardenStats.StatType.CUMULATIVE);
				EvergardenStats.UpdateStat("L3MonolithsCreated", 1, EvergardenStats.StatType.ROUND_HIGHEST);
			}
		}
		if (type == GameplayEventType.PlayerActionExecuted)
		{
			mAge++;
		}
		if (type == GameplayEventType.GameRoundFinished)
		{
			CleanupBeams();
			mActivatedThisTurn = false;
		}
	}

	public void TryPowerupRewardSpawn()
	{
		// Level 1 monoliths never give a reward.
		if (mLevel > 1)
		{
			List<GamePieceDefinition> heldRewards = new List<GamePieceDefinition>();
			if (GardenGame.Instance().powerupInventory.HasAtLeastOneItem())
			{
				foreach (GamePieceDefinition possibleReward in possibleRewards)
				{
					if (GardenGame.Instance().powerupInventory.HasAtLeastOne(possibleReward))
					{
						heldRewards.Add(possibleReward);
					}
				}
			}
			// The reward is picked uniformly among held items; Random.Range with int arguments
			// excludes the upper bound, so with 3 held items the index is 0, 1 or 2.
			if (heldRewards.Count > 0)
			{
				mPendingRewardSpawn = heldRewards[Random.Range(0, heldRewards.Count)];
				OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "DoPowerupRewardOpen");
			}
		}
	}

	public void DoPowerupRewardSpawn()
	{
		// Dropped half a unit above the monolith.
		BoardHandler.Instance().TryDropPickupOnBoard(mPendingRewardSpawn, transform.position + Vector3.up * 0.5f);
		mPendingRewardSpawn = null;
	}

	private void OnSpawnFinished()
	{
		BoardHandler.Instance().numMonolithActions--;
	}

	public static bool AnyMonolithActionRunning()
	{
		return BoardHandler.Instance().numMonolithActions > 0;
	}

	/// <summary>
	/// Removes every beam that ends at this monolith, either as mMonoA or mMonoB. Beams are
	/// gathered first and removed in a second loop so mBeams is not changed while it is being
	/// indexed.
	/// </summary>
	public void CleanupBeams()
	{
		List<MonolithBeam> beamsToRemove = new List<MonolithBeam>();
		for (int i = 0; i < myGrid.mBeams.Count; i++)
		{
			MonolithBeam beam = myGrid.mBeams[i];
			if (this == beam.mMonoA || this == beam.mMonoB)
			{
				beamsToRemove.Add(beam);
			}
		}
		foreach (MonolithBeam beam in beamsToRemove)
		{
			beam.mMonoA.mConnected.Remove(beam.mMonoB);
			beam.mMonoB.mConnected.Remove(beam.mMonoA);
			myGrid.mBeams.Remove(beam);
			Object.Destroy(beam.mBeam);
		}
	}

	/// <summary>
	/// Removes every beam whose covered tiles include this piece's tile, unlinking both end
	/// monoliths and destroying the beam object.
	/// </summary>
	public void CheckForBrokenBeams()
	{
		List<MonolithBeam> beamsToRemove = new List<MonolithBeam>();
		for (int i = 0; i < myGrid.mBeams.Count; i++)
		{
			MonolithBeam beam = myGrid.mBeams[i];
			foreach (GridCoordAxial coveredTile in beam.mCoveredTiles)
			{
				if (coveredTile == gridLocation)
				{
					beamsToRemove.Add(beam);
				}
			}
		}
		foreach (MonolithBeam beam in beamsToRemove)
		{
			beam.mMonoA.mConnected.Remove(beam.mMonoB);
			beam.mMonoB.mConnected.Remove(beam.mMonoA);
			myGrid.mBeams.Remove(beam);
			Object.Destroy(beam.mBeam);
		}
	}

	public override void PostSpawnInit(HexGrid inGrid)
	{
		// A nonzero combined value on the grid replaces this piece's point value; it is set before
		// base init runs.
		if (inGrid.mCombinedMonolithValue != 0)
		{
			pointValue = inGrid.mCombinedMonolithValue;
		}
		base.PostSpawnInit(inGrid);
	}

	/// <summary>
	/// Waits 0.75 s, then grants one bonus turn shown at this piece's position.
	/// </summary>
	private IEnumerator DoExtraTurn()
	{
		yield return new WaitForSeconds(0.75f);
		BoardHandler.Instance().AddBonusTurns(1, transform.position);
	}

	public bool IsActivated()
	{
		return activated;
	}

	/// <summary>
	/// Walks outward in each of the six hex directions for up to 10 tiles. The walk stops on a
	/// missing piece, Rock or Water, or on a monolith that is inactive or of another level. A
	/// matching active monolith ends the walk and gets a beam unless one already exists. Example: a
	/// level 2 match three tiles away in direction 2 gives a beam covering the tiles at distances 1
	/// and 2, drawn between connectionPoints[2] of both monoliths.
	/// </summary>
	public void CheckForConnections()
	{
		GridCoordCube myCube = GridUtilities.ConvertAxialToCube(gridLocation);
		// Only activated monoliths search, so DoActivateInternal sets activated before calling
		// this.
		if (!IsActivated())
		{
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			List<GridCoordAxial> coveredTiles = new List<GridCoordAxial>();
			for (int j = 0; j < 10; j++)
			{
				GridCoordCube offset = GridUtilities.ScaleCubeCoord(GridUtilities.cubeDirection(i), 1 + j);
				GridCoordCube tileCube = GridUtilities.AddCubeCoord(offset, myCube);
				GamePiece piece = myGrid.GetGamePieceAt(GridUtilities.ConvertCubeToAxial(tileCube), true);
				if (!piece || piece.mType == PieceType.Rock || piece.mType == PieceType.Water)
				{
					// Setting j to 10 ends the inner loop, since continue still runs j++.
					j = 10;
					continue;
				}
				if (piece.mType == PieceType.Monolith)
				{
					GamePiece_Monolith otherMonolith = (GamePiece_Monolith)piece;
					if (!otherMonolith.IsActivated() || otherMonolith.mLevel != mLevel)
					{
						j = 10;
						continue;
					}
					bool alreadyConnected = false;
					foreach (MonolithBeam beam in myGrid.mBeams)
					{
						// Only a beam made earlier from the other monolith toward this one counts
						// as an existing link here.
						if (beam.mMonoB == this && beam.mMonoA == otherMonolith)
						{
							alreadyConnected = true;
						}
					}
					if (!alreadyConnected)
					{
						GameObject beamObject = Object.Instantiate(beamPrefab, transform);
						LineRenderer line = beamObject.GetComponent<LineRenderer>();
						line.SetPosition(0, connectionPoints[i].position);
						line.SetPosition(1, otherMonolith.connectionPoints[i].position);
						mConnected.Add(otherMonolith);
						otherMonolith.mConnected.Add(this);
						MonolithBeam newBeam = default(MonolithBeam);
						newBeam.mMonoA = this;
						newBeam.mMonoB = otherMonolith;
						newBeam.mBeam = beamObject;
						// The covered tiles are what CheckForBrokenBeams later tests when a
						// monolith lands on one of them.
						newBeam.mCoveredTiles = coveredTiles;
						myGrid.mBeams.Add(newBeam);
						EvergardenStats.UnlockAchievement("BeamCreated");
					}
					j = 10;
				}
				else
				{
					coveredTiles.Add(GridUtilities.ConvertCubeToAxial(tileCube));
				}
			}
		}
	}

	public void DoActivate()
	{
		// This raised action count is lowered at the start of DoActivateInternal.
		IncrementActionCount();
		pendingActivation = true;
		mActivatedThisTurn = true;
		EvergardenStats.UnlockAchievement("ActivateMonolith");
	}

	public void Update()
	{
		// Activation is held back until the spawn animation sets spawnComplete to 1; the flag is
		// cleared first so the coroutine starts once.
		if (pendingActivation && GetNamedIntVariable("spawnComplete") == 1)
		{
			pendingActivation = false;
			StartCoroutine(DoActivateInternal());
		}
	}

	private IEnumerator DoActivateInternal()
	{
		DecrementActionCount();
		yield return new WaitForSeconds(0.5f);
		// Waits until no patterns are processing and no piece is running an action object, so
		// connections are built on a settled board.
		while (BoardHandler.Instance().ProcessingPatterns() || AnyGamePieceRunningActionObject())
		{
			yield return null;
		}
		yield return null;
		activated = true;
		activationObjectRoot.gameObject.SetActive(true);
		OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "activated");
		// The activation effect started by the "activated" event finishes before the monolith
		// registers and links.
		while (IsRunningActionObject())
		{
			yield return null;
		}
		myGrid.mMonoliths.Add(this);
		CheckForConnections();
	}
}
