/*
 * Gathers gameplay analytics for Unity Analytics. It keeps a shared static dictionary of per-round
 * values, tracks total playtime in whole minutes saved through SaveGame, and sends custom events
 * for unlocks and round ends. Awake loads the stored playtime, and StartPlaying sets the reference
 * time that SavePlaytime measures from. StartRound and EndRound write the round length into the
 * same dictionary that SendAndClearRoundTotal sends and then empties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class CylelinAnalytics : MonoBehaviour 
{

    public const string ROUND_END = "RoundEnd";
	public const string ROUND_TIME = "RoundTIME";
	
	/// <summary>
	/// Shared by SetRoundTotal, AddToCumulativeStat and SendAndClearRoundTotal. Values are boxed
	/// objects, so the type stored under a key decides how later additions unbox it.
	/// </summary>
	static Dictionary<string, object> roundTotals = new Dictionary<string, object>();

	public enum UnlockType
	{
		UN,
		UP,
		UI
	}

	static float roundStartTime;
	static GameSpecificStats gameStats;

	/// <summary>
	/// Holds whole minutes already counted; the unfinished minute is carried in startPlayTime
	/// instead.
	/// </summary>
	static int playtimeInMinutes;
	static float startPlayTime;

	static CylelinAnalytics instance;

	public static CylelinAnalytics Instance()
	{
		return instance;
	}

	void Awake()
    {
        instance = this;
		playtimeInMinutes = SaveGame.GetInt("playtime",0);
    }



	void Start () 
	{		
	}

	void Update () {
		
	}

	public static void StartPlaying()
	{
		startPlayTime = Time.time;
	}

	public static void ResetPlaytime()
	{
		SaveGame.SetInt("playtime",0,true);
		playtimeInMinutes = 0;
		startPlayTime = Time.time;
	}

	public static void SavePlaytime()
	{
		float secondsToday = Time.time - startPlayTime;
		// Moves the start forward by whole minutes only, so leftover seconds are kept for next
		// time; e.g. 150 s elapsed adds 2 minutes and leaves the start 30 s back.
		startPlayTime = Time.time - secondsToday % 60f;
		int minutesToday = (int)(secondsToday / 60f);
        playtimeInMinutes += minutesToday;
		SaveGame.SetInt("playtime",playtimeInMinutes,true);
	}

	public static void Disable()
	{
		UnityEngine.Analytics.Analytics.enabled = false;
		UnityEngine.Analytics.Analytics.deviceStatsEnabled = false;
	}

	public static void Enable()
	{
		UnityEngine.Analytics.Analytics.enabled = true;
		UnityEngine.Analytics.Analytics.deviceStatsEnabled = true;
        if(Application.isEditor)
            UnityEngine.Analytics.Analytics.SetUserId("Editor");
    }

	public static void SetGameSpecificStats(GameSpecificStats statInstance)
	{
		gameStats = statInstance;
	}

	public static void SendUnlock(UnlockType type, string unlocked)
	{
		Dictionary<string, object> unlockDict = new Dictionary<string, object>();
		SavePlaytime();
		unlockDict.Add("playtime", playtimeInMinutes);
		UnityEngine.Analytics.Analytics.CustomEvent(type.ToString()+"_"+unlocked,unlockDict);
	}

	public static void SetRoundTotal(string key, object value)
	{
		Debug.Log ("Set Round Total " + key + "_total");
		// Keys get a "_total" suffix here, while AddToCumulativeStat uses the key exactly as
		// given.
		string statKey = key + "_total";
		if(!roundTotals.ContainsKey(statKey))
		{
			roundTotals.Add(statKey, value);
		}
		else
		{
			roundTotals[statKey] = value;
		}
	}

	public static void InitCumulativeStats()
	{}

	public static void AddToCumulativeStat(string key, float value)
	{
		object soFarVal;
		if(roundTotals.TryGetValue(key, out soFarVal))
		{
			// The cast unboxes to float, so any existing value under this key must be a boxed
			// float.
			roundTotals[key] = ((float)soFarVal) + value;
		}
		else
		{
			roundTotals.Add(key, value);
		}
	}

	public static void SendAndClearRoundTotal()
	{
        Debug.Log("Sending end of round stats");
		// Counts playtime first so the event carries current minutes.
		SavePlaytime();
		roundTotals.Add("playtime", playtimeInMinutes);
		UnityEngine.Analytics.Analytics.CustomEvent(ROUND_END, roundTotals);
        UnityEngine.Analytics.Analytics.FlushEvents();
		roundTotals.Clear();
	}
	
	public static void StartRound()
	{
		// realtimeSinceStartup ignores time scale, unlike the Time.time used for playtime.
		roundStartTime = Time.realtimeSinceStartup;
	}
	
	public static void EndRound()
	{
		float roundEndTime = Time.realtimeSinceStartup;
		SetRoundTotal(ROUND_TIME, (roundEndTime-roundStartTime));
	}
}
