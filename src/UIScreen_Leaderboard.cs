/*
 * Shows one page of leaderboard rows, first centred on the player's own rank. OnEnable asks the
 * platform for the player's entry, OnGetRankComplete turns that rank into a 1-based start index in
 * currentIndex, and PullLeaderboard fetches that window of world scores into OnComplete. A page is
 * mNames.Count rows, and the paging buttons move currentIndex by one page and re-fetch.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using I2.Loc;
using System.Collections;

public class UIScreen_Leaderboard : UIScreen_Base
{
	public List<Text> mRanks;
	public List<Text> mNames;
	public List<Text> mScores;
	public GameObject mUp;
	public GameObject mDown;

	int currentIndex;
	void Start()
	{
	}

	public void OnEnable()
	{
		currentIndex = 1;

		// Asks for the player's own entry with the Me filter. Only the first result's rank is
		// used, to place the page.
		Platform.Get().DownloadScores(currentIndex, currentIndex + mNames.Count-1, LeaderboardFilter.Me, OnGetRankComplete, OnFail);

		mUp.SetActive(true);
		mDown.SetActive(true);
	}

	public void OnGetRankComplete(List<Hashtable> results)
	{
		if(results.Count > 0)
		{
			// Centres the player on the page: with 10 rows and rank 23, the page starts at 18 and
			// shows ranks 18 to 27.
			currentIndex = (int)results[0]["rank"] - mNames.Count / 2;

			if(currentIndex < 1)
			{
				// shift so we have mNames.Count in the leaderboard
				// and then turn off the up arrow
				currentIndex = 1;
				mUp.SetActive(false);
			}
		}

		// Also runs when no own entry came back, which leaves the page starting at rank 1.
		PullLeaderboard();
	}

	void PullLeaderboard()
	{	
		Platform.Get().DownloadScores(currentIndex, currentIndex + mNames.Count-1, LeaderboardFilter.World, OnComplete, OnFail);
	}

	public void OnComplete(List<Hashtable> results)
	{
		// When nothing came back the old rows are kept, so paging past the end keeps the last real
		// page on screen.
		if(results.Count != 0)
		{
			ClearLeaderboard();
		}

		int minRank = 100000;

		for(int i=0; i< results.Count; i++)
		{
			Hashtable result = results[i];

			// Starts high so that the smallest returned rank decides whether a page above exists.
			minRank = Mathf.Min((int)result["rank"], minRank);
			mRanks[i].text = (string)result["ranklabel"];
			mNames[i].text = (string)result["username"];
			mScores[i].text = (string)result["score"];
		}

		mUp.SetActive(minRank > 1);

		// if we didn't have mNames.Count things in the list, then we can't
		// be showing anything below.
		if(results.Count < mNames.Count)
		{			
			mDown.SetActive(false);
		}

		if(results.Count == 0)
		{
			// An empty page undoes the page-down that asked for it, so currentIndex again matches
			// the rows still shown.
			currentIndex -= mNames.Count;
		}
	}

	public void Btn_PageUp()
	{
		mDown.SetActive(true);
		currentIndex -= mNames.Count;

		if(currentIndex <= 1)
		{
			currentIndex = 1;
			mUp.SetActive(false);
		}

		PullLeaderboard();
	}

	public void Btn_PageDown()
	{
		currentIndex += mNames.Count;
		mUp.SetActive(true);
		PullLeaderboard();
	}

	public void OnFail(string message)
	{
		UnityEngine.Debug.Log(message);
		mNames[0].text = LocalizationManager.GetTermTranslation("Error");
	}

	void ClearLeaderboard()
	{
		for(int i=0; i<mNames.Count; i++)
		{
			mRanks[i].text = string.Empty;
			mNames[i].text = string.Empty;
			mScores[i].text = string.Empty;
		}
	}

	void Update()
	{
	}
}
