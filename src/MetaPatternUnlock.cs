/*
 * Unlocks a world object once every listed planter holds its correct gems. It then runs the
 * per-planter action lists, followed by a final executor. Each planter's gem-status change starts
 * a coroutine that checks all planters at the end of the frame. RestoreFromSave replays the
 * finished state for an unlocked save, then gives each planter its own save key before loading its
 * gems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MetaPatternUnlock : UnlockableWorldObject
{
    public GamePiece_Planter[] planters;
    [Tooltip("aolSequence to run on each planter.")]
    public ActionListParameterPair[] aolSequencePerPlanter;
    [Tooltip("AOLExecutor to run *after* aolSequencePerPlanter finishes.")]
    public ActionObjectExecutor targetAOLExecutor;

    public override void Start()
    {
        base.Start();

        foreach (var piece in planters)
        {
            piece.onGemStatusChanged += OnPlanterStatusChanged;
        }
    }

    public override void RestoreFromSave()
    {
        if (GetUnlocked())
        {
            this.unlocked = true;

            foreach (GamePiece_Planter piece in planters)
            {
                if (aolSequencePerPlanter.Length > 0)
                {
                    // On restore, the whole sequence goes to the save-restore path for each
                    // planter, instead of running each list as UpdatePlanterStatus does.
                    ActionObjectEngine.Instance().ExecuteAOLSaveRestore(aolSequencePerPlanter, piece, false);
                }
            }

            targetAOLExecutor.RestoreFromSave(true);
        }

        for (int plantIndex = 0; plantIndex < planters.Length; plantIndex++)
        {
            // The per-planter key is this object's save key followed by the planter index, so each
            // planter gets a distinct key.
            var gameKeyForGem = SaveKey() + plantIndex;
            planters[plantIndex].SetSaveKey(gameKeyForGem);
            planters[plantIndex].LoadGemState();
        }
    }

    void OnPlanterStatusChanged(GamePiece_Planter planter)
    {
        StartCoroutine(UpdatePlanterStatus());
    }

    IEnumerator UpdatePlanterStatus()
    {
        // The check runs only after the rest of the frame's updates.
        yield return new WaitForEndOfFrame();

        if (!GetUnlocked())
        {
            bool anyLocked = false;

            foreach (var iterPlanter in planters)
            {
                if (!iterPlanter.HasCorrectGems())
                {
                    anyLocked = true;
                }
            }

            // A single planter without its correct gems keeps the object locked.
            if (!anyLocked)
            {
                SetUnlocked();

                foreach (var iterPlanter in planters)
                {
                    iterPlanter.SetChallengeCompleted(true);
                }

                if (aolSequencePerPlanter.Length > 0)
                {
                    foreach (GamePiece_Planter planter in planters)
                    {
                        for (int i = 0; i < aolSequencePerPlanter.Length; i++)
                        {
                            if (aolSequencePerPlanter[i].actionList != null)
                            {
                                // Asynchronous lists are started and the loop moves on. The others
                                // are yielded, so the next list, the next planter and the final
                                // executor wait for them to finish.
                                if (aolSequencePerPlanter[i].runAsyncronously)
                                {
                                    ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
                                }
                                else
                                {
                                    yield return ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
                                }
                            }
                        }
                    }
                }

                // Runs only after the whole per-planter sequence.
                targetAOLExecutor.Execute();
            }
        }
    }
}
