/*
 * The inventory bar of the pre-round powerup screen: an inventory display whose items are dragged
 * into the round's inventory bar. A chosen powerup only leaves the shown count until the round
 * starts, when CommitPowerupPurchases takes it out of the saved powerup inventory. It also
 * describes the dragged powerup.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_InventoryDisplay_PowerupSelect : UI_InventoryDisplay
{
    public Text draggedDescription;

    Dictionary<GamePieceDefinition, int> chosen = new Dictionary<GamePieceDefinition, int>();

    public void EnableDraggedDescription(UI_InventoryItemDisplay item)
    {
        if (draggedDescription)
        {
            draggedDescription.text = item.itemDefinition.description;
            draggedDescription.gameObject.SetActive(true);
        }
    }

    public void DisableDraggedDescription(UI_InventoryItemDisplay item)
    {
        if (draggedDescription)
        {
            draggedDescription.gameObject.SetActive(false);
        }
    }

    public void UpdatePowerupCounts()
    {
        RefreshCounts();
    }

    public void CommitPowerupPurchases()
    {
        foreach (KeyValuePair<GamePieceDefinition, int> pick in chosen)
        {
            for (int n = 0; n < pick.Value; n++)
            {
                for (int i = 0; i < inventory.ItemCount(); i++)
                {
                    if (inventory.TryGetItemDefAtIndex(i) == pick.Key)
                    {
                        inventory.RemoveItem(i);
                        break;
                    }
                }
            }
        }
        chosen.Clear();
        RefreshCounts();
    }

    // A round left before Play keeps the player's powerups.
    void OnDisable()
    {
        chosen.Clear();
        RefreshCounts();
    }

    protected override int ShownCount(int index)
    {
        GamePieceDefinition def = inventory.TryGetItemDefAtIndex(index);
        int picked = 0;
        if (def)
        {
            chosen.TryGetValue(def, out picked);
        }
        return inventory.GetItemCount(index) - picked;
    }

    protected override void ItemUsed(UI_InventoryItemDisplay item)
    {
        int picked;
        chosen.TryGetValue(item.itemDefinition, out picked);
        chosen[item.itemDefinition] = picked + 1;
        RefreshCounts();
    }

    protected override void OnDragStarted(UI_InventoryItemDisplay item)
    {
        EnableDraggedDescription(item);
    }

    protected override void OnDragStopped(UI_InventoryItemDisplay item)
    {
        DisableDraggedDescription(item);
    }
}
