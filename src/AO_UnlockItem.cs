/*
 * Action that unlocks an item definition. The definition comes from a context parameter when that
 * resolves to a GamePieceDefinition, and otherwise from the itemDef field. Unlocking either adds
 * one copy to the powerup inventory or writes 1 under the definition's unlockSaveKey in the save
 * game. Execute runs the unlock and then sends an unlock analytics event; save-restore runs only
 * the unlock, so a restore sends no event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_UnlockItem : ActionObject
{
    public GamePieceDefinition itemDef;

    [Tooltip("Optional parameter name, if you want to pass an itemDefinition in via an ActionObjectExecutor")]
    public string itemDefTargetParameterName;
    public bool addToPowerupInventory = true;

    public override bool CanRunAsync()
    {
        return false;
    }

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
    {
        // The as-cast yields null when the parameter is absent or holds some other type, which
        // makes the itemDef field the fallback.
        GamePieceDefinition itemDefinitionToGive = FindObjectFromContext(context, itemDefTargetParameterName) as GamePieceDefinition;
        if (itemDefinitionToGive == null)
        {
            itemDefinitionToGive = itemDef;
        }

        if (itemDefinitionToGive == null)
        {
            Debug.LogError("AO_UnlockItem has null itemDef!");
            yield break;
        }
        
        DoUnlock(context);

        CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UI, itemDefinitionToGive.name);
    }

    private void DoUnlock(ActionObject.ActionObjectExecuteContext context)
    {     
        GamePieceDefinition itemDefinitionToGive = FindObjectFromContext(context, itemDefTargetParameterName) as GamePieceDefinition;
        if(itemDefinitionToGive == null)
		{
            itemDefinitionToGive = itemDef;
        }

        if (itemDefinitionToGive == null)
        {
            Debug.LogError("AO_UnlockItem has null itemDef!");
            return;
        }

        if (addToPowerupInventory)
        {
            // This check keeps the powerup inventory at one copy: a repeated unlock or a restore
            // finds the item already present and adds nothing.
            if (!GardenGame.Instance().powerupInventory.HasAtLeastOne(itemDefinitionToGive))
            {
                GardenGame.Instance().powerupInventory.TryAddItem(itemDefinitionToGive, Vector3.zero, true);
            }
        }
        else
        {
            if(string.IsNullOrEmpty(itemDefinitionToGive.unlockSaveKey))
			{
                Debug.LogError("AO_UnlockItem refers to a GamePiece Definition that has no unlockSaveKey set! This won't work.");
                return;
			}
            SaveGame.SetInt(itemDefinitionToGive.unlockSaveKey, 1);
        }
    }

    public override void DoSaveRestore(ActionObject.ActionObjectExecuteContext context)
    {
        DoUnlock(context);
    }
}
