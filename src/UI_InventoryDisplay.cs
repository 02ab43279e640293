/*
 * The inventory bar: one UI_InventoryItemSlot per slot of an Inventory and one
 * UI_InventoryItemDisplay per held item, kept in step with the inventory's add and remove events,
 * and the drag of an item out of its slot, onto a slot of dragTargetInventory or, when that is
 * null, into the world. Only one item is dragged at a time, so the drag state is static, and
 * GameLoader clears it on a game reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_InventoryDisplay : MonoBehaviour
{
    static float LERP_FINISH_DIST = 10f;

    public UI_InventoryItemSlot slotPrefab;
    public UI_InventoryItemDisplay itemPrefab;
    public float slotSpacing = 120f;
    public float itemLerpSpeed = 10f;
    // Where dragged items go; null means into the world.
    public UI_InventoryDisplay dragTargetInventory;

    static UI_InventoryItemDisplay draggedItem;

    protected Inventory inventory;
    List<UI_InventoryItemSlot> slots = new List<UI_InventoryItemSlot>();
    List<UI_InventoryItemDisplay> items = new List<UI_InventoryItemDisplay>();

    public static void StaticReset()
    {
        draggedItem = null;
    }

    public static bool IsDraggingItem()
    {
        return draggedItem != null;
    }

    public static void ForceReleaseDraggedItem()
    {
        if (draggedItem)
        {
            draggedItem.StopDrag(true);
        }
    }

    public void Init(Inventory inventory)
    {
        if (this.inventory)
        {
            this.inventory.onInventoryItemAdded -= OnItemAdded;
            this.inventory.onInventoryItemRemoved -= OnItemRemoved;
        }
        this.inventory = inventory;
        inventory.onInventoryItemAdded += OnItemAdded;
        inventory.onInventoryItemRemoved += OnItemRemoved;

        foreach (UI_InventoryItemSlot slot in slots)
        {
            Destroy(slot.gameObject);
        }
        slots.Clear();
        items.Clear();
        int slotCount = Mathf.Max(inventory.maxItemCount, inventory.ItemCount());
        for (int i = 0; i < slotCount; i++)
        {
            AddSlot();
        }
        for (int i = 0; i < inventory.ItemCount(); i++)
        {
            if (inventory.TryGetItemDefAtIndex(i))
            {
                CreateItem(i);
            }
        }
        RefreshCounts();
    }

    void AddSlot()
    {
        UI_InventoryItemSlot slot = Instantiate(slotPrefab, transform, false);
        slot.gameObject.SetActive(true);
        slot.transform.localPosition = new Vector3(slots.Count * slotSpacing, 0, 0);
        slots.Add(slot);
        items.Add(null);
    }

    UI_InventoryItemDisplay CreateItem(int index)
    {
        UI_InventoryItemDisplay item = Instantiate(itemPrefab, slots[index].transform, false);
        item.gameObject.SetActive(true);
        item.transform.localPosition = Vector3.zero;
        item.Init(index, inventory, inventory.TryGetItemDefAtIndex(index), this, dragTargetInventory);
        items[index] = item;
        return item;
    }

    void OnItemAdded(Inventory inv, int itemIndex, Vector3 atPosition, bool positionIsHudSpace, bool startDrag)
    {
        while (slots.Count <= itemIndex)
        {
            AddSlot();
        }
        UI_InventoryItemDisplay item = items[itemIndex];
        if (!item)
        {
            item = CreateItem(itemIndex);
            if (!positionIsHudSpace && Camera.main)
            {
                // flies from where it was picked up in the world
                Vector3 screenPos = Camera.main.WorldToScreenPoint(atPosition);
                item.transform.position = new Vector3(screenPos.x, screenPos.y, item.transform.position.z);
                item.interpolatingToSlot = true;
            }
        }
        RefreshCounts();
        if (startDrag)
        {
            TryDragStart(item);
        }
    }

    void OnItemRemoved(Inventory inv, int itemIndex)
    {
        if (inv.GetItemCount(itemIndex) <= 0 && items[itemIndex])
        {
            Destroy(items[itemIndex].gameObject);
            items[itemIndex] = null;
        }
        RefreshCounts();
    }

    // The count shown on a slot, which is what can still be dragged out of it.
    protected virtual int ShownCount(int index)
    {
        return inventory.GetItemCount(index);
    }

    protected void RefreshCounts()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            int count = ShownCount(i);
            if (slots[i].countLabel)
            {
                slots[i].countLabel.text = count > 0 ? count.ToString() : string.Empty;
            }
            if (items[i])
            {
                if (count > 0)
                {
                    items[i].EnableDrag();
                    slots[i].EnableDrag();
                }
                else
                {
                    items[i].DisableDrag();
                    slots[i].DisableDrag();
                }
            }
        }
    }

    void Update()
    {
        foreach (UI_InventoryItemDisplay item in items)
        {
            if (item && item.interpolatingToSlot && !item.draggingItem)
            {
                item.transform.localPosition = Vector3.Lerp(item.transform.localPosition, Vector3.zero, Time.deltaTime * itemLerpSpeed);
                if (item.transform.localPosition.magnitude < LERP_FINISH_DIST)
                {
                    item.TeleportToSlot();
                }
            }
        }
    }

    public bool HasAnimatingItems()
    {
        foreach (UI_InventoryItemDisplay item in items)
        {
            if (item && item.interpolatingToSlot)
            {
                return true;
            }
        }
        return false;
    }

    public void ForceDropDraggedItems()
    {
        if (draggedItem && items.Contains(draggedItem))
        {
            StopDrag(draggedItem, true);
        }
    }

    // Lights the slots the dragged item may go to: empty ones and ones holding the same item.
    public void HighlightValidTargetSlots(UI_InventoryItemDisplay item)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].highlightItem)
            {
                GamePieceDefinition held = inventory.TryGetItemDefAtIndex(i);
                slots[i].highlightItem.SetActive(item && (held == null || held == item.itemDefinition));
            }
        }
    }

    public void TryDragStart(UI_InventoryItemDisplay item)
    {
        if (draggedItem || item.itemIsDisabled || ShownCount(item.inventoryIndex) <= 0)
        {
            return;
        }
        draggedItem = item;
        item.draggingItem = true;
        item.interpolatingToSlot = false;
        WorldInteraction.Instance().NotifyInventoryDragStarted(item.itemDefinition);
        if (item.dragTargetInventory == null)
        {
            item.HighlightInteractablePieces();
        }
        OnDragStarted(item);
    }

    public void StopDrag(UI_InventoryItemDisplay item, bool forceReturn)
    {
        if (draggedItem != item)
        {
            return;
        }
        draggedItem = null;
        item.draggingItem = false;

        bool used = false;
        if (!forceReturn)
        {
            if (item.dragTargetInventory)
            {
                used = item.dragTargetUnderMouse && item.dragTargetInventory.inventory.TryAddItem(item.itemDefinition, item.transform.position, true);
            }
            else if (item.hoveredObject && item.hoveredPieceIsValidTarget)
            {
                ((DragDestinationHandler)item.hoveredObject).DoDragRelease(item.itemDefinition);
                used = true;
            }
        }

        item.ResetHighlights();
        item.SetHoveredDragDestination(null, null);
        WorldInteraction.Instance().SetInventoryDragTarget(null);
        WorldInteraction.Instance().NotifyInventoryDragEnded();
        if (item.dragTargetInventory)
        {
            item.dragTargetInventory.HighlightValidTargetSlots(null);
        }
        OnDragStopped(item);

        item.interpolatingToSlot = true;
        if (used)
        {
            ItemUsed(item);
        }
    }

    protected virtual void OnDragStarted(UI_InventoryItemDisplay item)
    {
    }

    protected virtual void OnDragStopped(UI_InventoryItemDisplay item)
    {
    }

    // A dropped item leaves the inventory.
    protected virtual void ItemUsed(UI_InventoryItemDisplay item)
    {
        item.myInventory.RemoveItem(item.inventoryIndex);
    }

    public void ItemReachedParentSlot(UI_InventoryItemDisplay item)
    {
        item.interpolatingToSlot = false;
    }

    public void OnDragItemDestroyed(UI_InventoryItemDisplay item)
    {
        if (draggedItem == item)
        {
            draggedItem = null;
        }
        int index = items.IndexOf(item);
        if (index >= 0)
        {
            items[index] = null;
        }
    }
}
