/*
 * Keeps a capped list of GamePieceDefinition items and raises onInventoryChanged after each add,
 * remove or clear. The event starts with an empty handler, so it can be invoked without a null
 * check.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerUpInventory : MonoBehaviour
{

	public List<GamePieceDefinition> itemList;
	public int maxItemCount = 1000;

	public delegate void InventoryChange(PowerUpInventory inventory);

	public event InventoryChange onInventoryChanged = delegate { };

	public PowerUpInventory(){
		itemList = new List<GamePieceDefinition>();
	}

	public void AddItem(GamePieceDefinition item){
		// At maxItemCount the item is dropped silently and no event fires.
		if(itemList.Count < maxItemCount){
			itemList.Add(item);
			onInventoryChanged(this);
		}
	}

	public void RemoveItem(int index){
		itemList.RemoveAt(index);		
		onInventoryChanged(this);
	}		

	public void ClearInventory(){
		itemList.Clear();
		onInventoryChanged(this);
	}
}
