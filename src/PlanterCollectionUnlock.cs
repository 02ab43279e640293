/*
 * Unlocks a world object once every planter holds its correct gems. Start subscribes to each
 * planter's gem change event. The check waits for the frame end, then unlocks, marks the planters
 * complete, runs each planter's action lists and finally the target executor. RestoreFromSave
 * replays an unlocked state without the coroutine and gives each planter a save key before loading
 * its gems.
 */
using System.Collections;
using UnityEngine;

public class PlanterCollectionUnlock : UnlockableWorldObject
{
	public GamePiece_Planter[] planters;

	[Tooltip("aolSequence to run on each planter.")]
	public ActionListParameterPair[] aolSequencePerPlanter;

	[Tooltip("AOLExecutor to run *after* aolSequencePerPlanter finishes.")]
	public ActionObjectExecutor targetAOLExecutor;

	public override void Start()
	{
		base.Start();
		foreach (GamePiece_Planter planter in planters)
		{
			if (planter)
			{
				planter.onGemStatusChanged += OnPlanterStatusChanged;
			}
			else
			{
				Debug.LogError("PlanterCollectionUnlock has a null planter reference", gameObject);
			}
		}
	}

	public override void RestoreFromSave()
	{
		if (GetUnlocked() || SaveGame.unlockAll)
		{
			unlocked = true;
			foreach (GamePiece_Planter planter in planters)
			{
				planter.SetChallengeCompleted(false);
				if (aolSequencePerPlanter.Length > 0)
				{
					ActionObjectEngine.Instance().ExecuteAOLSaveRestore(aolSequencePerPlanter, planter, false);
				}
			}
			if (targetAOLExecutor)
			{
				targetAOLExecutor.RestoreFromSave(true);
			}
			else
			{
				Debug.LogWarning("PlanterCollectionUnlock doesn't point at any targetAOLExecutor", gameObject);
			}
		}
		for (int j = 0; j < planters.Length; j++)
		{
			if (planters[j])
			{
				// The key is SaveKey() plus the array index, so planter 2 gets the key plus "2";
				// reordering the array makes saved gems load into other planters.
				string planterKey = SaveKey() + j;
				planters[j].SetSaveKey(planterKey);
				planters[j].LoadGemState();
			}
		}
	}

	private void OnPlanterStatusChanged(GamePiece_Planter planter)
	{
		StartCoroutine(UpdatePlanterStatus());
	}

	public void DoCheatSolve()
	{
		foreach (GamePiece_Planter planter in planters)
		{
			if (planter)
			{
				planter.DoCheatSolve();
			}
		}
	}

	private IEnumerator UpdatePlanterStatus()
	{
		yield return new WaitForEndOfFrame();
		// Leaves early once unlocked, so gem changes after the solve do nothing.
		if (GetUnlocked())
		{
			yield break;
		}
		bool anyLocked = false;
		foreach (GamePiece_Planter planter in planters)
		{
			if (!planter.HasCorrectGems())
			{
				anyLocked = true;
			}
		}
		if (!anyLocked)
		{
			// A drag in progress is released before the unlock.
			if (UI_InventoryDisplay.IsDraggingItem())
			{
				UI_InventoryDisplay.ForceReleaseDraggedItem();
			}
			SetUnlocked();
			foreach (GamePiece_Planter planter in planters)
			{
				planter.SetChallengeCompleted(true);
			}
			if (aolSequencePerPlanter.Length > 0)
			{
				foreach (GamePiece_Planter planter in planters)
				{
					for (int j = 0; j < aolSequencePerPlanter.Length; j++)
					{
						if (aolSequencePerPlanter[j].actionList != null)
						{
							if (aolSequencePerPlanter[j].runAsyncronously)
							{
								ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[j].actionList, planter, aolSequencePerPlanter[j].optionalParameters);
							}
							else
							{
								// Sequences not marked async are awaited, so they run one after
								// another across planters; async ones start and the loop moves on.
								yield return ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[j].actionList, planter, aolSequencePerPlanter[j].optionalParameters);
							}
						}
					}
				}
			}
			if (targetAOLExecutor)
			{
				targetAOLExecutor.Execute();
			}
		}
	}
}
