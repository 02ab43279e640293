/*
 * Editor-created data asset holding the game's tuning: spawn chances for rabbits and armadillos,
 * piece prefabs, weighted reward options, start and daily pieces, turns per game and points per
 * gem. Values are set in the Unity editor through the "Game Definition" asset menu, and the types
 * above are serialized so they show there as nested fields.
 */
using UnityEngine;

[System.Serializable]
public class RewardPossibility
{
	public RewardType type;
	public GamePieceDefinition itemDefinition;
	public int frequencyWeight = 1;
}

[System.Serializable]
public class BoardStartPiece
{
	public GamePiece piecePrefab;
	public int spawnCount;
	public ActionObjectList specialSpawnAOL;
}

[CreateAssetMenu(menuName = "Game Definition")]
public class GameDefinition : ScriptableObject 
{
	public int rabbitStartRound;
	public float rabbitChanceStart;
	public float rabbitPostSpawnResetChance;
	public float rabbitChanceIncrease;
	public float rabbitChanceMax;

	public int armadilloStartRound;
	public float armadilloChanceStart;
	public float armadilloPostSpawnResetChance;
	public float armadilloChanceIncrease;
	public float armadilloChanceMax;

	public GamePiece mMonolithPrefab;
	public GamePiece mMonolithPrefab2;
	public GamePiece mDirtPrefab;
	public GamePiece mGrassPrefab;
	public GamePiece mWaterPrefab;
	/// <summary>
	/// Defaults to six slots, and the inspector can resize it.
	/// </summary>
	public GamePiece[] mPlantPrefabs = new GamePiece[6];
	public GamePiece mRabbitPrefab;
	public GamePiece mRabbitHolePrefab;
	public GamePiece mArmadilloPrefab;

	public RewardPossibility[] rewardPossibilities;
	public BoardStartPiece[] gameStartPieces;
	public BoardStartPiece[] dailyRewardPieces;
	public GamePieceDefinition rewardItem;
	public int turnsPerGame = 20;
	public float pointsPerGem = 10000f;
	
}
