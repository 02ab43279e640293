/*
 * Runs one puzzle round on the main hex grid: turns, score, the round inventory, rabbits and
 * armadillos, rewards, monoliths and pattern processing. PointOfInterest_GameBoard creates it on
 * its own GameObject, and Instance() is null while no round exists. Only what the rest of the game
 * calls is declared here; the round itself is written by issue "Play a board round".
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardHandler : MonoBehaviour
{
    public delegate void FinishedMoveDelegate(GameObject me);

    static BoardHandler instance;

    public GameDefinition gameDef;
    public HexGrid grid;
    public Inventory inventory;

    public int numMonolithActions;
    public int monolithsCombining;

    public System.Action onGameExited;
    public System.Action onGameFinished;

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
        throw new System.NotImplementedException("BoardHandler.CalcPointsTalliedPerSec: written by issue \"Play a board round\"");
    }

    public void StartRoundWithPieceTemplates(PointOfInterest_GameBoard gameBoard)
    {
        throw new System.NotImplementedException("BoardHandler.StartRoundWithPieceTemplates: written by issue \"Play a board round\"");
    }

    public void PowerupsSelected()
    {
        throw new System.NotImplementedException("BoardHandler.PowerupsSelected: written by issue \"Play a board round\"");
    }

    public void Cleanup()
    {
        throw new System.NotImplementedException("BoardHandler.Cleanup: written by issue \"Play a board round\"");
    }

    public void AddRoundCleanupobject(GameObject obj)
    {
        throw new System.NotImplementedException("BoardHandler.AddRoundCleanupobject: written by issue \"Play a board round\"");
    }

    public void NotifyPlayerDidAction()
    {
        throw new System.NotImplementedException("BoardHandler.NotifyPlayerDidAction: written by issue \"Play a board round\"");
    }

    public void EndTurn()
    {
        throw new System.NotImplementedException("BoardHandler.EndTurn: written by issue \"Play a board round\"");
    }

    public int GetTurnsLeft()
    {
        throw new System.NotImplementedException("BoardHandler.GetTurnsLeft: written by issue \"Play a board round\"");
    }

    public void AddBonusTurns(int numTurns, Vector3 worldPos)
    {
        throw new System.NotImplementedException("BoardHandler.AddBonusTurns: written by issue \"Play a board round\"");
    }

    public void EndTutorial()
    {
        throw new System.NotImplementedException("BoardHandler.EndTutorial: written by issue \"Play a board round\"");
    }

    public bool HasAnyUngrownPlants()
    {
        throw new System.NotImplementedException("BoardHandler.HasAnyUngrownPlants: written by issue \"Play a board round\"");
    }

    public bool ProcessingPatterns()
    {
        throw new System.NotImplementedException("BoardHandler.ProcessingPatterns: written by issue \"Play a board round\"");
    }

    public int GetItemCount(GamePieceDefinition itemDef)
    {
        throw new System.NotImplementedException("BoardHandler.GetItemCount: written by issue \"Play a board round\"");
    }

    public void NotifyPieceAdded(GamePiece piece, GridCoordAxial location, int overridePointVal)
    {
        throw new System.NotImplementedException("BoardHandler.NotifyPieceAdded: written by issue \"Play a board round\"");
    }

    public void NotifyPieceRemoved(GamePiece piece)
    {
        throw new System.NotImplementedException("BoardHandler.NotifyPieceRemoved: written by issue \"Play a board round\"");
    }

    public void DestroyPlant(GamePiece plant)
    {
        throw new System.NotImplementedException("BoardHandler.DestroyPlant: written by issue \"Play a board round\"");
    }

    public List<GamePiece> GetAllEmptyPieces()
    {
        throw new System.NotImplementedException("BoardHandler.GetAllEmptyPieces: written by issue \"Play a board round\"");
    }

    public Vector3 GetCenterLocation()
    {
        throw new System.NotImplementedException("BoardHandler.GetCenterLocation: written by issue \"Play a board round\"");
    }

    public void SpawnRandomReward(Vector3 location, GameDefinition def)
    {
        throw new System.NotImplementedException("BoardHandler.SpawnRandomReward: written by issue \"Play a board round\"");
    }

    public void TryDropPickupOnBoard(GamePieceDefinition pickupDef, Vector3 fromPos)
    {
        throw new System.NotImplementedException("BoardHandler.TryDropPickupOnBoard: written by issue \"Play a board round\"");
    }

    public void SpawnARabbit(GridCoordAxial location)
    {
        throw new System.NotImplementedException("BoardHandler.SpawnARabbit: written by issue \"Play a board round\"");
    }

    public void SpawnARabbitHole()
    {
        throw new System.NotImplementedException("BoardHandler.SpawnARabbitHole: written by issue \"Play a board round\"");
    }

    public void TrySpawnArmadillo()
    {
        throw new System.NotImplementedException("BoardHandler.TrySpawnArmadillo: written by issue \"Play a board round\"");
    }

    // The armadillo passes false for stackOnTarget because it has already stacked itself on the
    // target piece before it starts to move; the rolling stone takes the default.
    public void MoveStackedObject(GamePiece piece, GridCoordAxial target, float moveTime, FinishedMoveDelegate onFinished, bool stackOnTarget = true)
    {
        throw new System.NotImplementedException("BoardHandler.MoveStackedObject: written by issue \"Play a board round\"");
    }

    public void OnRockFinishedMove(GameObject rock)
    {
        throw new System.NotImplementedException("BoardHandler.OnRockFinishedMove: written by issue \"Play a board round\"");
    }
}
