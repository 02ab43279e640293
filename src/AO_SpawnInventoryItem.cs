/*
 * Action that adds an item definition to either the board's in-game inventory or the meta
 * inventory. The new entry is positioned at an offset from a target object found through the
 * execution context. It finishes in a single step and reports that it cannot run asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AO_SpawnInventoryItem : ActionObject
{
    public enum InventoryType
    {
        Meta,
        InGame
    }

    public GamePieceDefinition itemDefinition;
    public InventoryType inventoryType;
    public Vector3 localPositionOffset;
    public Vector3 localRotationOffset;

    public string targetParameter;

    public bool startInventoryDrag;

    public override IEnumerator Execute(ActionObject.ActionObjectExecuteContext context)
	{
        if(itemDefinition == null)
		{
            Debug.Log("AO_SpawnInventoryItem doesn't have an item specified!");
            yield break;
		}

        GameObject targetObj = FindObjectFromContext(context, targetParameter) as GameObject;
        if(targetObj)
		{
            // The offset is in the target's local space, so the target's scale, rotation and
            // position all apply to it; an offset of (0,1,0) on an unscaled, unrotated target at
            // (5,0,0) gives (5,1,0).
            Vector3 inventoryPosition = targetObj.transform.TransformPoint(localPositionOffset);

            if(inventoryType == InventoryType.InGame)
			{
                BoardHandler handler = BoardHandler.Instance();
                if(handler)
				{
                    handler.inventory.TryAddItem(itemDefinition, inventoryPosition, false, -1, startInventoryDrag);
				}
				else
				{
                    Debug.LogWarning("Couldn't find board handler for in-game inventory in AO_SpawnInventoryItem!");
				}
			}
			else
			{
                UIManager.Instance().ActivateMetaInventoryScreen();
                GardenGame.Instance().metaInventory.TryAddItem(itemDefinition, inventoryPosition, false, -1, startInventoryDrag);
            }
        }
        else
		{
            Debug.Log("AO_SpawnObject couldn't find object to spawn relative to", context.eventTarget.gameObject);
		}
        yield break;
	}

    public override bool CanRunAsync()
	{
        return false;
	}
}
