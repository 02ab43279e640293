/*
 * Defines game-specific statistics: named stat keys, a list of piece names, and a store that keeps
 * each stat in SaveGame under its name plus a StatType suffix. Changes are mirrored to the
 * platform through Platform.Get().SetStat. CUMULATIVE adds to the saved value, and HIGHEST keeps
 * the largest value seen. ROUND_HIGHEST sums into an in-memory per-round dictionary, which
 * SendAndClearRoundTotal compares against the saved round best and then empties. CheckStats only
 * logs the saved values of all three kinds for a fixed list of stats.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base type passed to CylelinAnalytics.SetGameSpecificStats; it declares no members.
/// </summary>
public abstract class GameSpecificStats
{
}

public class EvergardenStats : GameSpecificStats
{
    public const string EXTRA_TURNS = "ExtraTurns";
    public const string RABBITS = "TotalRabbits";
    public const string ARMADILLOS = "TotalArmadillos";
    public const string PATTERNS = "PatternsMade";
    public const string EAGLES_USED = "EaglesUsed";
    public const string RAIN = "RainShowers";
    public const string SHOVELS_USED = "ShovelsUsed";
    public const string SCEPTER_USED = "ScepterUsed";
    public const string ENDLESSSEED_USED = "EndlessSeedUsed";
    public const string SEEDSHOWER_USED = "SeedShowerUsed";
    public const string PIECEMOVER_USED = "PieceMoverUsed";
    public const string WILDCARD_USED = "WildCardUsed";
    public const string L1_MONOLITHS_CREATED = "L1MonolithsCreated";
    public const string L2_MONOLITHS_CREATED = "L2MonolithsCreated";
    public const string L3_MONOLITHS_CREATED = "L3MonolithsCreated";
    public const string TOTAL_MONOLITHS = "TotalMonoliths";
    public const string DAILY_MOSAICS = "DailyMosaics";
    public const string BEAM_CREATED = "BeamCreated";
    public const string AQUILA_AWAKE = "AquilaAwake";
    public const string ACTIVATE_MONOLITH = "ActivateMonolith";
    public const string WINGED_RABBIT = "WingedRabbit";
    public const string WINGED_ARMADILLO = "WingedArmadillo";
    public const string REMOVE_PEST_FRIENDSHIP = "RemovePestFriendship";
    public const string PILLERS_FOUND = "PillersFound";
	public const string FIND_MOM = "FindMom";
	public const string FIND_HIDDEN_GEM = "FindHiddenGem";
    public const string PATTERNS_AT_ONCE = "PatternsAtOnce";
    public const string PATTERNS_PER_GROW = "PatternsPerGrow";
    public const string GEMS = "Gems";
    public const string SCORE = "Score";
	public static List<string> pieceNames = new List<string>(){
		"Empty", "Rock", "Water", "Plant1", "Plant2", "Plant3", "Plant4", "Plant5", "Plant6", "Grass", "RollingStone", "Rabbit", "RabbitHole", "Monolith", "Planter", "Meta_Dirt", "Meta_Gem1", "Meta_Gem2", "Meta_Gem3", "Meta_Gem4", "InactiveGameBoard", "Unspecified", "SpecialSlot1", "SpecialSlot2", "SpecialSlot3", "SpecialSlot4", "Plant_Meta3", "Plant_Meta5"
	};

	/// <summary>
	/// Holds the sums of ROUND_HIGHEST updates for the current round, keyed by stat name without
	/// the suffix. It is separate from the dictionary of the same name in CylelinAnalytics.
	/// </summary>
	private static Dictionary<string, int> roundTotals = new Dictionary<string, int>();

    /// <summary>
    /// Member names become SaveGame key suffixes, e.g. "Score" with HIGHEST is stored as
    /// "ScoreHIGHEST".
    /// </summary>
    public enum StatType
	{
		ROUND_HIGHEST,
		CUMULATIVE,
		HIGHEST
	}

    static EvergardenStats instance;

	public EvergardenStats()
	{ }

    public static EvergardenStats Instance()
    {
        if (instance == null)
		{
            instance = new EvergardenStats();
		}
        return instance;
    }

    public static void CheckStats()
    {
        List<string> checkStats = new List<string>()
        {
            EXTRA_TURNS,
            RABBITS,
            ARMADILLOS,
            PATTERNS,
            EAGLES_USED,
            RAIN,
            SHOVELS_USED,
            SCEPTER_USED,
            ENDLESSSEED_USED,
            SEEDSHOWER_USED,
            PIECEMOVER_USED,
            WILDCARD_USED,
            L1_MONOLITHS_CREATED,
            L2_MONOLITHS_CREATED,
            L3_MONOLITHS_CREATED,
            TOTAL_MONOLITHS,
            DAILY_MOSAICS,
            BEAM_CREATED,
            AQUILA_AWAKE,
            ACTIVATE_MONOLITH,
            "RemovePestMonolith",
            REMOVE_PEST_FRIENDSHIP,
            "FirstPillar",
            "SecondPillar",
            "ThirdPillar",
			FIND_MOM,
			FIND_HIDDEN_GEM,
            GEMS,
            SCORE
        };

		for(int s=0; s<checkStats.Count; s++)
		{
			// The integers 0 to 2 map to the three StatType members in declaration order.
			for(int t=0; t<3; t++)
			{
				string statName = checkStats[s] + ((StatType)t).ToString();
				int savedAmount = SaveGame.GetInt(statName, 0);
				Debug.Log (statName + " " + savedAmount);
			}
		}
    }

    public static void UpdateStat(string statName, int value, StatType type)
    {
		string s = statName + type.ToString();
		int prev_val = SaveGame.GetInt(s, 0);
		switch(type)
		{
			case StatType.CUMULATIVE:
				int newTotal = prev_val + value;
				SaveGame.SetInt(s, newTotal, true);
				// The platform receives the running total under the plain stat name, without the
				// suffix.
				Platform.Get().SetStat(statName, newTotal, true);
			break;
			case StatType.HIGHEST:
				// Equal or lower values are ignored, so nothing is saved or sent.
				if(value > prev_val)
				{
					SaveGame.SetInt(s, value, true);
					Platform.Get().SetStat(statName, value, true);
				}
				break;
			case StatType.ROUND_HIGHEST:
				int soFar;
				// Nothing is saved here; the sum reaches SaveGame only in SendAndClearRoundTotal.
				if(roundTotals.TryGetValue(statName, out soFar))
				{
					roundTotals[statName] = soFar + value;
				}
				else
				{
					roundTotals.Add(statName, value);
				}
				break;
			default:
				break;
		}
    }

	public static void SendAndClearRoundTotal()
	{
		foreach(string key in roundTotals.Keys)
		{
			string s = key + StatType.ROUND_HIGHEST.ToString();
			int prev_hi = SaveGame.GetInt(s, 0);
			// Example: a round total of 7 against a saved best of 5 saves and sends 7, while a
			// total of 5 changes nothing.
			if(roundTotals[key] > prev_hi)
			{
				SaveGame.SetInt(s, roundTotals[key], true);
                Platform.Get().SetStat(key, roundTotals[key], true);
			}
		}
		// Cleared after the loop so the next round's sums start from zero.
		roundTotals.Clear();
	}

    public static void UnlockAchievement(string achievementName)
    {
		// Each call adds 1 to the cumulative count, so repeated unlocks keep raising it.
		UpdateStat(achievementName, 1, StatType.CUMULATIVE);
    }

	public static int GetStat(string statName, StatType type)
	{
		return SaveGame.GetInt(statName + type.ToString(), 0);
	}
}
