/*
 * The inventory bar of the pre-round powerup screen: an inventory display that also describes the
 * dragged powerup, keeps the shown counts up to date and commits the chosen powerups when the
 * round starts. Written by issue "Play a board round".
 */
public class UI_InventoryDisplay_PowerupSelect : UI_InventoryDisplay
{
    public void EnableDraggedDescription(UI_InventoryItemDisplay item)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay_PowerupSelect.EnableDraggedDescription: written by issue \"Play a board round\"");
    }

    public void DisableDraggedDescription(UI_InventoryItemDisplay item)
    {
        throw new System.NotImplementedException("UI_InventoryDisplay_PowerupSelect.DisableDraggedDescription: written by issue \"Play a board round\"");
    }

    public void UpdatePowerupCounts()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay_PowerupSelect.UpdatePowerupCounts: written by issue \"Play a board round\"");
    }

    public void CommitPowerupPurchases()
    {
        throw new System.NotImplementedException("UI_InventoryDisplay_PowerupSelect.CommitPowerupPurchases: written by issue \"Play a board round\"");
    }
}
