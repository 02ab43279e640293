/*
 * The inventory bar: one UI_InventoryItemDisplay per slot of an Inventory, and the drag of an item
 * out of its slot, onto another slot or into the world. Only one item is dragged at a time, so the
 * drag state is static, and GameLoader clears it on a game reset. The display and the drag are
 * written by issue "Play a board round".
 */
using UnityEngine;

public class UI_InventoryDisplay : MonoBehaviour
{
    public static void StaticReset()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.StaticReset: written by issue \"Play a board round\"");
    }

    public static bool IsDraggingItem()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.IsDraggingItem: written by issue \"Play a board round\"");
    }

    public static void ForceReleaseDraggedItem()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.ForceReleaseDraggedItem: written by issue \"Play a board round\"");
    }

    public void Init(Inventory inventory)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.Init: written by issue \"Play a board round\"");
    }

    public bool HasAnimatingItems()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.HasAnimatingItems: written by issue \"Play a board round\"");
    }

    public void ForceDropDraggedItems()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.ForceDropDraggedItems: written by issue \"Play a board round\"");
    }

    public void HighlightValidTargetSlots(UI_InventoryItemDisplay item)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.HighlightValidTargetSlots: written by issue \"Play a board round\"");
    }

    public void TryDragStart(UI_InventoryItemDisplay item)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.TryDragStart: written by issue \"Play a board round\"");
    }

    public void StopDrag(UI_InventoryItemDisplay item, bool forceReturn)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.StopDrag: written by issue \"Play a board round\"");
    }

    public void ItemReachedParentSlot(UI_InventoryItemDisplay item)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.ItemReachedParentSlot: written by issue \"Play a board round\"");
    }

    public void OnDragItemDestroyed(UI_InventoryItemDisplay item)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay.OnDragItemDestroyed: written by issue \"Play a board round\"");
    }
}
