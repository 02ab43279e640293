/*
 * Keeps a slot-indexed list of stacked game-piece definitions, where a slot becomes null once its
 * count reaches zero. Listeners receive added and removed events keyed by slot index. TryAddItem
 * chooses a slot: an existing stack, then the first null slot, the item's fixed-arrangement slot,
 * or a new slot at the end within maxItemCount. It then hands off to AddItemAtIndex, which grows
 * the list, raises the count and writes it to SaveGame when persistInventory is set. LoadInventory
 * rebuilds the list by replaying TryAddItem for each saved unit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using I2.Loc;

[Serializable]
public class Inventory : MonoBehaviour
{
    public delegate void InventoryItemAdded(Inventory inventory, int itemIndex, Vector3 atPosition, bool positionIsHudSpace, bool startDrag);
    public delegate void InventoryItemRemoved(Inventory inventory, int itemIndex);
    /// <summary>
    /// Both events start with an empty delegate, so raising them with no subscribers does not
    /// throw.
    /// </summary>
    public event InventoryItemAdded onInventoryItemAdded = delegate { };
    public event InventoryItemRemoved onInventoryItemRemoved = delegate { };

    public int maxItemCount = 3;
    public bool allowStacking = true;
    public float redEnergy;
    public bool persistInventory;

    /// <summary>
    /// True only while LoadInventory runs, so that AddItemAtIndex does not save counts while they
    /// are being rebuilt one unit at a time.
    /// </summary>
    private bool isLoading;

    /// <summary>
    /// Prefix for SaveGame keys; each item's count is stored under this prefix followed by the item
    /// definition's name.
    /// </summary>
    public string inventorySaveID = "inv_";

    [Serializable]
    public class InventoryItem
    {
        public GamePieceDefinition itemDef;
        public int count;
    }

    /// <summary>
    /// The index in this list is the slot index used by the events and by every index-based method.
    /// </summary>
    private List<InventoryItem> itemList = new List<InventoryItem>();

    [NonSerialized]
    public GamePieceDefinition[] fixedItemArrangements;

    private void Start()
    {
    }

    public void SpawnCheatItem(int index)
    {
        // Adds at the world origin, not in HUD space and without starting a drag.
        TryAddItem(GardenGame.Instance().mDebugCheatItems[index], Vector3.zero);
    }

    /*
        position -- If in world space, the position that this will appear at.
    */
    public bool TryAddItem(GamePieceDefinition item, Vector3 position, bool hudSpacePosition = false, int forceIndex = -1, bool startDrag = false)
    {
        bool success = false;

        if (item.spawnPrefab == null)
        {
            Debug.LogError("Couldn't add item to inventory because there's no spawnPrefab set on it: " + item.name);
            return false;
        }

        int stackingIndx = this.allowStacking ? this.FindItemIndex(item) : -1;

        // Stacking ignores maxItemCount; the cap is only checked when a new slot is appended.
        if (stackingIndx != -1)
        {
            // Just add the item to it's stacked space.
            AddItemAtIndex(item, stackingIndx, position, hudSpacePosition, startDrag);
            success = true;
        }
        else
        {
            // First null slot left behind by a removal; -1 when there is none.
            int emptyIndx = this.FindAvailableIndex(item);

            // Make sure the item goes in the right arrangment if necessary.
            if (fixedItemArrangements != null)
            {
                // Replaces emptyIndx with the item's arrangement index; if the item appears more
                // than once, the last match wins.
                for (int i = 0; i < fixedItemArrangements.Length; i++)
                {
                    var pieceForIndx = fixedItemArrangements[i];
                    if (pieceForIndx == item)
                    {
                        emptyIndx = i;
                    }
                }
            }

            if (emptyIndx != -1)
            {
                AddItemAtIndex(item, emptyIndx, position, hudSpacePosition, startDrag);
                success = true;
            }
            else if (itemList.Count < maxItemCount || maxItemCount == -1)
            {
                // Appends a new slot; a maxItemCount of -1 means no limit. Example with
                // maxItemCount 3: slots [A, null, B] put a new C into slot 1 above, while a full
                // [A, B, C] ends here with no room.
                AddItemAtIndex(item, itemList.Count, position, hudSpacePosition, startDrag);
                success = true;
            }
        }

        // not enough room
        if (!success)
        {
            // Feedback appears only when a failure effect prefab is configured. The effect spawns
            // at the given position and is destroyed after 2 seconds, and the full-inventory
            // message shows for 3 seconds.
            if (GardenGame.Instance().fx_InventoryAddFail)
            {
                var fx = GameObject.Instantiate(GardenGame.Instance().fx_InventoryAddFail, position, Quaternion.identity);
                Destroy(fx, 2f);

                LocalizedString locString = "msg_InventoryFull";
                UIManager.Instance().SetPlayerMessage(locString, 3f, Color.white);
            }
        }

        return success;
    }

    public void AddItemAtIndex(GamePieceDefinition item, int index, Vector3 position, bool hudSpacePosition, bool startDrag)
    {
        int curCount = 0;

        if (itemList.Count > index && itemList[index] != null)
        {
            itemList[index].count++;
            curCount = itemList[index].count;
        }
        else
        {
            // This is stupid, but to overwrite an item at a given index, I have to add in a bunch of temp days.
            while (index > itemList.Count - 1)
            {
                // temporarily add in empty space between where the item index is and where it inserts, then overwrite
                // those with null entries.
                itemList.Add(null);
            }
            if (index < itemList.Count)
            {
                itemList[index] = new InventoryItem();
                itemList[index].count = 1;
                itemList[index].itemDef = item;
                curCount = 1;
            }
        }

        // Saves the slot's new count under this item's name.
        if (this.persistInventory && !this.isLoading)
        {
            SaveGame.SetInt(this.inventorySaveID + item.name, curCount);
        }

        // position and hudSpacePosition are only passed through to listeners.
        onInventoryItemAdded(this, index, position, hudSpacePosition, startDrag);
    }

    public bool HasAtLeastOne(GamePieceDefinition item)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i] != null && itemList[i].itemDef == item && itemList[i].count > 0)
            {
                return true;
            }
        }
        return false;
    }


    private int FindItemIndex(GamePieceDefinition itemDef)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i] != null && itemList[i].itemDef == itemDef)
            {
                return i;
            }
        }
        return -1;
    }

    private int FindAvailableIndex(GamePieceDefinition itemDef)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i] == null)
            {
                return i;
            }
        }
        return -1;
    }


    public void RemoveItem(int index)
    {
        // The index must be in range and occupied, or this throws. This save, unlike the one in
        // AddItemAtIndex, is not skipped by isLoading.
        itemList[index].count--;
        if (this.persistInventory)
        {
            SaveGame.SetInt(this.inventorySaveID + itemList[index].itemDef.name, itemList[index].count);
        }

        if (itemList[index].count <= 0)
        {
            // The slot is set to null rather than removed, so the other slots keep their indices.
            itemList[index] = null;
        }

        onInventoryItemRemoved(this, index);
    }

    public void ClearInventory()
    {
        // Only empties the in-memory list; saved counts are untouched and no event is raised.
        itemList.Clear();
    }

    public int ItemCount()
    {
        // Counts slots, including null ones, not items: [A with count 3, null] gives 2.
        return itemList.Count;
    }

    public bool HasAtLeastOneItem()
    {
        foreach (InventoryItem iterItem in itemList)
        {
            if (iterItem != null && iterItem.count > 0)
            {
                return true;
            }
        }
        return false;
    }

    public int GetItemCount(int itemIndex)
    {
        if (itemList.Count > itemIndex && itemList[itemIndex] != null)
        {
            return itemList[itemIndex].count;
        }
        return 0;
    }

    /// <summary>
    /// Like RemoveItem, but sets the count directly and raises no event.
    /// </summary>
    public void SetItemCount(int index, int count)
    {
        itemList[index].count = count;
        if (this.persistInventory)
        {
            SaveGame.SetInt(this.inventorySaveID + itemList[index].itemDef.name, itemList[index].count);
        }

        if (itemList[index].count <= 0)
        {
            itemList[index] = null;
        }
    }

    public GamePieceDefinition TryGetItemDefAtIndex(int itemIndex)
    {
        if (itemIndex < itemList.Count && itemList[itemIndex] != null)
        {
            return itemList[itemIndex].itemDef;
        }

        return null;
    }

    public void LoadInventory(GamePieceDefinition[] allPossibleItems, bool fixItemArrangements)
    {
        isLoading = true;
        this.itemList.Clear();
        // Stores the same array reference, which TryAddItem then uses for every later add as well.
        if (fixItemArrangements)
        {
            // Cache item arrangement, so it never changes regardless of if we're persisting the
            // inventory.
            this.fixedItemArrangements = allPossibleItems;
        }
        // Grab all possible pieces (including hidden), and load their count from planterbox persistent data.
        for (int i = 0; i < allPossibleItems.Length; i++)
        {
            // A missing key reads as 0, so an item with no save adds nothing.
            var count = SaveGame.GetInt(this.inventorySaveID + allPossibleItems[i].name, 0);

            for (var loadItemCount = count; loadItemCount > 0; --loadItemCount)
            {
                // Adds one unit per saved count. With stacking, a saved 3 becomes one slot with
                // count 3; without stacking it becomes three slots. Each add still raises
                // onInventoryItemAdded.
                this.TryAddItem(allPossibleItems[i], Vector3.zero, true);
            }
        }
        isLoading = false;
    }
}
