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

	public List<GamePiece_Monolith> mConnected = new List<GamePiece_Monolith>();

	public GameObject beamPrefab;

	public GamePieceDefinition combinedPrefab;

	public Transform[] connectionPoints;

	private List<GameObject> beamRenders = new List<GameObject>();

	public bool visited;

	public bool pendingActivation;

	public int mAge;

	public bool mActivatedThisTurn;

	public bool mProcessed;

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
			BoardHandler.Instance().numMonolithActions++;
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
		if (mLevel > 1)
		{
			List<GamePieceDefinition> list = new List<GamePieceDefinition>();
			if (GardenGame.Instance().powerupInventory.HasAtLeastOneItem())
			{
				foreach (GamePieceDefinition possibleReward in possibleRewards)
				{
					if (GardenGame.Instance().powerupInventory.HasAtLeastOne(possibleReward))
					{
						list.Add(possibleReward);
					}
				}
			}
			if (list.Count > 0)
			{
				int index = Random.Range(0, list.Count);
				mPendingRewardSpawn = list[index];
				OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "DoPowerupRewardOpen");
			}
		}
	}

	public void DoPowerupRewardSpawn()
	{
		BoardHandler.Instance().TryDropPickupOnBoard(mPendingRewardSpawn, base.transform.position + Vector3.up * 0.5f);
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

	public void CleanupBeams()
	{
		List<MonolithBeam> list = new List<MonolithBeam>();
		for (int i = 0; i < myGrid.mBeams.Count; i++)
		{
			MonolithBeam monolithBeam = myGrid.mBeams[i];
			if (this == monolithBeam.mMonoA || this == monolithBeam.mMonoB)
			{
				list.Add(monolithBeam);
			}
		}
		foreach (MonolithBeam item in list)
		{
			item.mMonoA.mConnected.Remove(item.mMonoB);
			item.mMonoB.mConnected.Remove(item.mMonoA);
			myGrid.mBeams.Remove(item);
			Object.Destroy(item.mBeam);
		}
	}

	public void CheckForBrokenBeams()
	{
		List<MonolithBeam> list = new List<MonolithBeam>();
		for (int i = 0; i < myGrid.mBeams.Count; i++)
		{
			MonolithBeam monolithBeam = myGrid.mBeams[i];
			foreach (GridCoordAxial mCoveredTile in monolithBeam.mCoveredTiles)
			{
				if (mCoveredTile == gridLocation)
				{
					list.Add(monolithBeam);
				}
			}
		}
		foreach (MonolithBeam item in list)
		{
			item.mMonoA.mConnected.Remove(item.mMonoB);
			item.mMonoB.mConnected.Remove(item.mMonoA);
			myGrid.mBeams.Remove(item);
			Object.Destroy(item.mBeam);
		}
	}

	public override void PostSpawnInit(HexGrid inGrid)
	{
		if (inGrid.mCombinedMonolithValue != 0)
		{
			pointValue = inGrid.mCombinedMonolithValue;
		}
		base.PostSpawnInit(inGrid);
	}

	private IEnumerator DoExtraTurn()
	{
		yield return new WaitForSeconds(0.75f);
		BoardHandler.Instance().AddBonusTurns(1, base.transform.position);
	}

	public bool IsActivated()
	{
		return activated;
	}

	public void CheckForConnections()
	{
		GridCoordCube gridCoordCube = GridUtilities.ConvertAxialToCube(gridLocation);
		if (!IsActivated())
		{
			return;
		}
		for (int i = 0; i < 6; i++)
		{
			List<GridCoordAxial> list = new List<GridCoordAxial>();
			for (int j = 0; j < 10; j++)
			{
				GridCoordCube b = GridUtilities.ScaleCubeCoord(GridUtilities.cubeDirection(i), 1 + j);
				GridCoordCube a2 = GridUtilities.AddCubeCoord(b, gridCoordCube);
				GamePiece gamePieceAt = myGrid.GetGamePieceAt(GridUtilities.ConvertCubeToAxial(a2), true);
				if (!gamePieceAt || gamePieceAt.mType == PieceType.Rock || gamePieceAt.mType == PieceType.Water)
				{
					j = 10;
					continue;
				}
				if (gamePieceAt.mType == PieceType.Monolith)
				{
					GamePiece_Monolith gamePiece_Monolith = (GamePiece_Monolith)gamePieceAt;
					if (!gamePiece_Monolith.IsActivated() || gamePiece_Monolith.mLevel != mLevel)
					{
						j = 10;
						continue;
					}
					bool flag = false;
					foreach (MonolithBeam mBeam in myGrid.mBeams)
					{
						if (mBeam.mMonoB == this && mBeam.mMonoA == gamePiece_Monolith)
						{
							flag = true;
						}
					}
					if (!flag)
					{
						GameObject gameObject = Object.Instantiate(beamPrefab, base.transform);
						LineRenderer component = gameObject.GetComponent<LineRenderer>();
						component.SetPosition(0, connectionPoints[i].position);
						component.SetPosition(1, gamePiece_Monolith.connectionPoints[i].position);
						mConnected.Add(gamePiece_Monolith);
						gamePiece_Monolith.mConnected.Add(this);
						MonolithBeam item = default(MonolithBeam);
						item.mMonoA = this;
						item.mMonoB = gamePiece_Monolith;
						item.mBeam = gameObject;
						item.mCoveredTiles = list;
						myGrid.mBeams.Add(item);
						EvergardenStats.UnlockAchievement("BeamCreated");
					}
					j = 10;
				}
				else
				{
					list.Add(GridUtilities.ConvertCubeToAxial(a2));
				}
			}
		}
	}

	public void DoActivate()
	{
		IncrementActionCount();
		pendingActivation = true;
		mActivatedThisTurn = true;
		EvergardenStats.UnlockAchievement("ActivateMonolith");
	}

	public void Update()
	{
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
		while (BoardHandler.Instance().ProcessingPatterns() || AnyGamePieceRunningActionObject())
		{
			yield return null;
		}
		yield return null;
		activated = true;
		activationObjectRoot.gameObject.SetActive(true);
		OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "activated");
		while (IsRunningActionObject())
		{
			yield return null;
		}
		myGrid.mMonoliths.Add(this);
		CheckForConnections();
	}
}
