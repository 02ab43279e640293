/*
 * Runs one puzzle round on its own hex grid: turns, score, the round inventory, rabbits and
 * armadillos, rewards, monoliths and pattern processing. PointOfInterest_GameBoard creates it on
 * its own GameObject, and Instance() is null while no round exists. Each player action takes a
 * turn; the grow button (EndTurn) grows the plants and ends the turn's events. When the turns run
 * out the round goes to GameOver, and leaving it (to Meta) cleans the board up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardHandler : MonoBehaviour
{
    public delegate void FinishedMoveDelegate(GameObject me);

    public const string HIGH_SCORE_KEY = "HighScore";

    static BoardHandler instance;

    public GameDefinition gameDef;
    public HexGrid grid;
    public Inventory inventory;

    public int numMonolithActions;
    public int monolithsCombining;

    public System.Action onGameExited;
    public System.Action onGameFinished;

    PointOfInterest_GameBoard gameBoard;
    GameInstanceData data = new GameInstanceData();
    bool processing;
    bool gameOverPending;

    public static BoardHandler Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<BoardHandler>();
        }
        return instance;
    }

    public static float CalcPointsTalliedPerSec(float points, float seconds)
    {
        return points / seconds;
    }

    public void StartRoundWithPieceTemplates(PointOfInterest_GameBoard gameBoard)
    {
        instance = this;
        this.gameBoard = gameBoard;
        gameDef = gameBoard.gameDefFile ? gameBoard.gameDefFile : GardenGame.Instance().defaultGameDef;
        grid = gameObject.AddComponent<HexGrid>();
        inventory = gameObject.AddComponent<Inventory>();

        data.turnsLeft = GlobalSceneState.GetInstance().IsTutorial() ? -1 : gameDef.turnsPerGame;
        data.rabbitChance = gameDef.rabbitChanceStart;
        data.armadilloChance = gameDef.armadilloChanceStart;
        data.creature = gameBoard.gameGuideCreature;

        // one dirt tile where each template piece of the board lies
        foreach (GamePiece template in gameBoard.gamePieces)
        {
            grid.SpawnGamePiece(grid.CalculateChildGridPos(template.transform), gameDef.mDirtPrefab);
        }

        foreach (BoardStartPiece startPiece in gameDef.gameStartPieces)
        {
            for (int i = 0; i < startPiece.spawnCount; i++)
            {
                GamePiece target = RandomEmptyPiece();
                if (!target)
                {
                    break;
                }
                GamePiece piece = grid.SpawnGamePiece(target.gridLocation, startPiece.piecePrefab, true);
                if (startPiece.specialSpawnAOL)
                {
                    ActionObjectEngine.Instance().ExecuteAOL(startPiece.specialSpawnAOL, piece);
                }
            }
        }

        WorldInteraction.Instance().SetCurrentGrid(grid);
        WorldInteraction.Instance().onPlayerAction += OnPlayerActionDone;
        GardenGame.Instance().OnGameStateChange += OnGameStateChanged;
        CylelinAnalytics.StartRound();
        AudioManager.Instance().Event_GameRoundStarted();
        AudioManager.Instance().Event_EnteredGameRound(0, gameDef.turnsPerGame);
        GardenGame.Instance().SetGameState(GameState.PregamePowerupSelect);
        UIManager.Instance().screen_playing.UpdateScore(data.score);
        grid.DispatchGameplayEvent(GameplayEventType.GameStarted);
    }

    public void PowerupsSelected()
    {
        GardenGame.Instance().SetGameState(GameState.Playing);
    }

    void OnGameStateChanged(GameState prevState, GameState state)
    {
        if (state == GameState.Meta)
        {
            Cleanup();
            if (onGameExited != null)
            {
                onGameExited();
            }
        }
    }

    public void Cleanup()
    {
        GardenGame.Instance().OnGameStateChange -= OnGameStateChanged;
        WorldInteraction.Instance().onPlayerAction -= OnPlayerActionDone;
        UI_InventoryDisplay.ForceReleaseDraggedItem();
        foreach (GameObject obj in data.roundCleanupObjects)
        {
            if (obj)
            {
                Destroy(obj);
            }
        }
        data.roundCleanupObjects.Clear();
        foreach (Transform piece in transform)
        {
            Destroy(piece.gameObject);
        }
        grid.Clear();
    }

    public void AddRoundCleanupobject(GameObject obj)
    {
        data.roundCleanupObjects.Add(obj);
    }

    public void NotifyPlayerDidAction()
    {
        data.turnsTaken++;
        if (data.turnsLeft > 0)
        {
            data.turnsLeft--;
        }
    }

    // The round ends once the action that took the last turn has run its events.
    void OnPlayerActionDone()
    {
        if (data.turnsLeft == 0 && !gameOverPending)
        {
            StartCoroutine(DoGameOver());
        }
    }

    public void EndTurn()
    {
        if (!processing)
        {
            StartCoroutine(DoEndTurn());
        }
    }

    IEnumerator DoEndTurn()
    {
        processing = true;
        data.growButtonCount++;
        UIManager.Instance().screen_playing.StartGrow();
        AudioManager.Instance().Event_StartGrowTransition();
        yield return grid.DispatchGameplayEvent(GameplayEventType.GrowStarted);
        yield return StartCoroutine(MetaPatternManager.Instance().CheckPatterns());

        foreach (GamePiece_Monolith mono in grid.mMonoliths)
        {
            mono.mProcessed = false;
        }
        yield return grid.StartCoroutine(grid.HandleMonoliths());
        foreach (GamePiece_Monolith mono in grid.mMonoliths)
        {
            mono.mActivatedThisTurn = false;
        }
        while (GamePiece.AnyGamePieceRunningActionObject())
        {
            yield return null;
        }

        yield return grid.DispatchGameplayEvent(GameplayEventType.TurnFinished);

        if (RollSpawn(ref data.rabbitChance, gameDef.rabbitStartRound, gameDef.rabbitPostSpawnResetChance, gameDef.rabbitChanceIncrease, gameDef.rabbitChanceMax))
        {
            SpawnARabbitHole();
        }
        if (RollSpawn(ref data.armadilloChance, gameDef.armadilloStartRound, gameDef.armadilloPostSpawnResetChance, gameDef.armadilloChanceIncrease, gameDef.armadilloChanceMax))
        {
            TrySpawnArmadillo();
        }
        AudioManager.Instance().Event_EnteredGameRound(data.turnsTaken, gameDef.turnsPerGame);
        processing = false;
        UIManager.Instance().screen_playing.EndGrow();
    }

    // From its start round on, a creature spawns with the current chance, which then drops to the
    // reset chance; each miss raises it by the increase, up to the max.
    bool RollSpawn(ref float chance, int startRound, float resetChance, float increase, float maxChance)
    {
        if (data.turnsTaken < startRound)
        {
            return false;
        }
        if (Random.value < chance)
        {
            chance = resetChance;
            return true;
        }
        chance = Mathf.Min(chance + increase, maxChance);
        return false;
    }

    IEnumerator DoGameOver()
    {
        gameOverPending = true;
        while (processing || GamePiece.AnyGamePieceRunningActionObject() || UI_InventoryDisplay.IsDraggingItem())
        {
            yield return null;
        }
        gameOverPending = false;
        if (data.turnsLeft != 0)
        {
            yield break;    // bonus turns came in meanwhile
        }

        GardenGame.Instance().SetGameState(GameState.GameOver);
        grid.DispatchGameplayEvent(GameplayEventType.GameOver);
        if (data.creature)
        {
            data.creature.OnGameEnded();
        }
        CylelinAnalytics.EndRound();
        EvergardenStats.UpdateStat(EvergardenStats.SCORE, data.score, EvergardenStats.StatType.HIGHEST);
        EvergardenStats.SendAndClearRoundTotal();

        int best = SaveGame.GetInt(HIGH_SCORE_KEY, 0);
        bool newHigh = data.score > best;
        if (newHigh)
        {
            best = data.score;
            SaveGame.SetInt(HIGH_SCORE_KEY, best, true);
        }
        UIManager ui = UIManager.Instance();
        ui.screen_playing.UpdateHighScore(best, newHigh);
        ui.screen_gamePlayModes.UpdateScore(data.score);
        ui.screen_gamePlayModes.UpdateHighScore(best, newHigh);
        ui.screen_gamePlayModes.ShowPostGame();
        StartCoroutine(Platform.Get().SubmitScore(data.score, delegate { }, delegate(int rank) { }, delegate(string message) { Debug.Log(message); }));

        if (onGameFinished != null)
        {
            onGameFinished();
        }
        ui.screen_GameOver.gameObject.SetActive(true);
        gameBoard.NotifyCreatureEnergyStarted();
    }

    public int GetTurnsLeft()
    {
        return data.turnsLeft;
    }

    public void AddBonusTurns(int numTurns, Vector3 worldPos)
    {
        if (data.turnsLeft < 0)
        {
            return;
        }
        data.turnsLeft += numTurns;
        AudioManager.Instance().Event_BonusTurns(worldPos);
        EvergardenStats.UpdateStat(EvergardenStats.EXTRA_TURNS, numTurns, EvergardenStats.StatType.CUMULATIVE);
    }

    public void EndTutorial()
    {
        data.turnsLeft = 0;
        if (!gameOverPending)
        {
            StartCoroutine(DoGameOver());
        }
    }

    public bool HasAnyUngrownPlants()
    {
        bool any = false;
        grid.IterateGridGamePieces(HexGrid.PieceFilter.EVERYTHING, delegate(GamePiece piece)
        {
            any |= piece is GamePiece_Plant && !piece.IsMaturePlant();
        });
        return any;
    }

    public bool ProcessingPatterns()
    {
        return processing || monolithsCombining > 0;
    }

    public int GetItemCount(GamePieceDefinition itemDef)
    {
        int count;
        data.itemCounts.TryGetValue(itemDef, out count);
        return count;
    }

    public void NotifyPieceAdded(GamePiece piece, GridCoordAxial location, int overridePointVal)
    {
        if (piece.pieceDefinition)
        {
            data.itemCounts[piece.pieceDefinition] = GetItemCount(piece.pieceDefinition) + 1;
        }
        int points = overridePointVal != 0 ? overridePointVal : piece.pointValue;
        if (points != 0)
        {
            data.score += points;
            UpdateScore(points);
        }
    }

    public void NotifyPieceRemoved(GamePiece piece)
    {
        if (piece.pieceDefinition)
        {
            data.itemCounts[piece.pieceDefinition] = GetItemCount(piece.pieceDefinition) - 1;
        }
        if (piece.pointValue != 0)
        {
            data.score -= piece.pointValue;
            UpdateScore(-piece.pointValue);
        }
    }

    void UpdateScore(int change)
    {
        UIManager ui = UIManager.Instance();
        ui.screen_playing.UpdateScore(data.score);
        ui.screen_gamePlayModes.UpdateScore(data.score);
        if (ui.screen_playing.isActiveAndEnabled)
        {
            ui.screen_playing.UpdatePointChange(change);
        }
    }

    public void DestroyPlant(GamePiece plant)
    {
        EffectsUtilities.PlayFX(GardenGame.Instance().fx_plantDestroyPrefab, plant.transform.position);
        AudioManager.Instance().Event_PlantDestroyed(plant.transform.position);
        grid.DestroyGridObject(plant.gameObject, true);
    }

    // Top pieces that are bare ground.
    public List<GamePiece> GetAllEmptyPieces()
    {
        List<GamePiece> empty = new List<GamePiece>();
        grid.IterateGridGamePieces(HexGrid.PieceFilter.TOP, delegate(GamePiece piece)
        {
            if (piece.mType == PieceType.Empty)
            {
                empty.Add(piece);
            }
        });
        return empty;
    }

    // One of GetAllEmptyPieces at random, or null when there is none.
    GamePiece RandomEmptyPiece()
    {
        List<GamePiece> empty = GetAllEmptyPieces();
        return empty.Count > 0 ? empty[Random.Range(0, empty.Count)] : null;
    }

    public Vector3 GetCenterLocation()
    {
        Vector3 sum = Vector3.zero;
        int count = 0;
        grid.IterateGridGamePieces(HexGrid.PieceFilter.BOTTOM, delegate(GamePiece piece)
        {
            sum += piece.transform.position;
            count++;
        });
        return count > 0 ? sum / count : grid.transform.position;
    }

    // Picks one of the definition's rewards, each as likely as its frequencyWeight.
    public void SpawnRandomReward(Vector3 location, GameDefinition def)
    {
        int total = 0;
        foreach (RewardPossibility reward in def.rewardPossibilities)
        {
            total += reward.frequencyWeight;
        }
        int pick = Random.Range(0, total);
        foreach (RewardPossibility reward in def.rewardPossibilities)
        {
            pick -= reward.frequencyWeight;
            if (pick < 0)
            {
                switch (reward.type)
                {
                    case RewardType.ExtraTurns_3:
                        AddBonusTurns(3, location);
                        break;
                    case RewardType.ExtraTurns_5:
                        AddBonusTurns(5, location);
                        break;
                    case RewardType.InventoryItem:
                        TryDropPickupOnBoard(reward.itemDefinition, location);
                        break;
                }
                return;
            }
        }
    }

    // Drops a pickup of the item onto a random empty tile; with no room it goes straight to the inventory.
    public void TryDropPickupOnBoard(GamePieceDefinition pickupDef, Vector3 fromPos)
    {
        GamePiece target = RandomEmptyPiece();
        if (!target)
        {
            inventory.TryAddItem(pickupDef, fromPos);
            return;
        }
        GamePiece_Pickup pickup = Instantiate(GardenGame.Instance().pickupPrefab);
        pickup.InitAndDropIntoBoard(pickupDef, fromPos, target);
        pickup.PostSpawnInit(grid);
    }

    public void SpawnARabbit(GridCoordAxial location)
    {
        grid.SpawnGamePiece(location, gameDef.mRabbitPrefab, true);
        EvergardenStats.UpdateStat(EvergardenStats.RABBITS, 1, EvergardenStats.StatType.CUMULATIVE);
    }

    public void SpawnARabbitHole()
    {
        GamePiece target = RandomEmptyPiece();
        if (target)
        {
            grid.SpawnGamePiece(target.gridLocation, gameDef.mRabbitHolePrefab, true);
        }
    }

    public void TrySpawnArmadillo()
    {
        GamePiece target = RandomEmptyPiece();
        if (target)
        {
            grid.SpawnGamePiece(target.gridLocation, gameDef.mArmadilloPrefab, true);
            EvergardenStats.UpdateStat(EvergardenStats.ARMADILLOS, 1, EvergardenStats.StatType.CUMULATIVE);
        }
    }

    // The armadillo passes false for stackOnTarget because it has already stacked itself on the
    // target piece before it starts to move; the rolling stone takes the default.
    public void MoveStackedObject(GamePiece piece, GridCoordAxial target, float moveTime, FinishedMoveDelegate onFinished, bool stackOnTarget = true)
    {
        if (stackOnTarget)
        {
            grid.GetGamePieceAt(target, true).SetStackedGamePiece(piece.gameObject);
        }
        piece.gridLocation = target;
        Vector3 endPos = grid.CalculateObjectWorldPosForGridPosition(target);
        StartCoroutine(EffectsUtilities.InterpolateObjectPos(piece.transform.position, endPos, piece.transform, moveTime, onFinished));
    }

    // A rolling stone crushes the plant it lands on.
    public void OnRockFinishedMove(GameObject rock)
    {
        GamePiece under = rock.transform.parent ? rock.transform.parent.GetComponentInParent<GamePiece>() : null;
        if (under && under.IsPlant())
        {
            DestroyPlant(under);
        }
    }
}
