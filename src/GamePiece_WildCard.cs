/*
 * A wild-card piece that may only interact with grass pieces. It shows three use markers on its
 * model and removes itself half a second after its last use.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GamePiece_WildCard : GamePiece
{
	private Transform model;
	public int mUses = 3;

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		if (type == GameplayEventType.Spawned)
		{
			CylelinAnalytics.AddToCumulativeStat("WildCardUsed", 1f);
			// The model is the first child, and its first three children are the use markers that
			// Use hides.
			model = gameObject.transform.GetChild(0);
			model.GetChild(0).gameObject.SetActive(true);
			model.GetChild(1).gameObject.SetActive(true);
			model.GetChild(2).gameObject.SetActive(true);

			
		}
	}

	public override bool CanBeSelected()
	{
		return true;
	}

    public override bool CanInteractWith(GamePiece other)
	{
		if(other.mType == PieceType.Grass)
		{
			return true;
		}
		return false;
	}

	public override void DoInteraction(GamePiece other)
    {
		// Snaps to the target cell's world position but keeps the target's height, then parents
		// under it and takes over its grid location.
		Vector3 position = this.myGrid.CalculateObjectWorldPosForGridPosition(other.gridLocation);
		position.y = other.transform.position.y;
		transform.position = position;
		transform.parent = other.transform;
		this.gridLocation = other.gridLocation;
	}

	public void Use()
	{
		mUses--;
		// With 3 uses, markers hide at index 2, then 1, then 0. Spawned must have run first so
		// that model is set, and mUses must not exceed the marker count.
		model.GetChild(mUses).gameObject.SetActive(false);

		if(mUses == 0)
		{
			StartCoroutine(DelayDestroy());
		}
	}

	IEnumerator DelayDestroy()
	{
		yield return new WaitForSeconds(0.5f);
		
		Destroy(this.gameObject);


	}
}
