/*
 * Holds one game's mutable state as public fields with no behavior of their own. These fields
 * cover score and turn counters, creature spawn chances and flags, pattern tracking, item counts
 * per piece definition, and objects to remove when a round ends. Other code reads and writes these
 * fields directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInstanceData
{
    #region Public Fields

    public List<GameObject> roundCleanupObjects = new List<GameObject>();

    public int score;

    public int turnsTaken;
    public int turnsLeft;
    public int waterDrops;

    public int turnsRemainingUntilFlood;

    // Rabbit/zombie stuff

    public float rabbitChance;

    public float armadilloChance;

    // Zombunny pattern info
    public int currentPatternIndex = -1;
    public bool patternsActive;
    public PieceType currentPatternType;

    public Dictionary<GamePieceDefinition, int> itemCounts = new Dictionary<GamePieceDefinition, int>();

    public GuideCreature creature;

    public int numWaitingEvents;

    public bool shouldSpawnRabbits;

    public bool shouldSpawnArmadillo;

    public int grieferCheckCount;

    public int growButtonCount;

    #endregion Public Fields
}
