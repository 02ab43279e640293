/*
 * Reward kinds: three or five extra turns, or an inventory item.
 */
using UnityEngine;

public enum RewardType
{
    ExtraTurns_3,
    ExtraTurns_5,
    InventoryItem,
}
