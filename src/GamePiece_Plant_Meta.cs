/*
 * Adjusts plant behaviour for the meta garden, where plants are treated as mature. They can only
 * merge, not seed, and cannot be selected or picked up once their planter's challenge is complete.
 * Clicking one moves it back into the meta inventory.
 */
using UnityEngine;

public class GamePiece_Plant_Meta : GamePiece_Plant
{
	public override bool CanBeSelected()
	{
		GamePiece_Planter planter = gameObject.GetComponentInParent<GamePiece_Planter>();
		return base.CanBeSelected() && (planter == null || !planter.CompletedChallenge());
	}

	public override bool CanInteractWith(GamePiece other)
	{
		// A plant sitting on a TriGem piece cannot interact.
		if (transform.parent.GetComponent<GamePiece>() && transform.parent.GetComponent<GamePiece>().mType == PieceType.TriGem)
		{
			return false;
		}
		if (other.mType == mType && IsMaturePlant() && other.IsMaturePlant() && nextPlantLevelPrefab != null)
		{
			return true;
		}
		return false;
	}

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		switch (type)
		{
		case GameplayEventType.GameRoundFinished:
			if (IsPlant())
			{
				DoGrowth();
			}
			break;
		case GameplayEventType.OnMouseClick:
		{
			bool canPickUp = true;
			GamePiece_Planter planter = gameObject.GetComponentInParent<GamePiece_Planter>();
			// A completed planter locks its plants in place.
			if (planter && planter.CompletedChallenge())
			{
				canPickUp = false;
			}
			if (canPickUp)
			{
				if (planter)
				{
					planter.RemoveGem(this);
					// Inside a planter the gem is detached and its collider turned off instead of
					// the object being destroyed.
					GetComponent<Collider>().enabled = false;
				}
				else
				{
					WorldInteraction.Instance().currentGrid.DestroyGridObject(gameObject);
				}
				GardenGame.Instance().metaInventory.TryAddItem(pieceDefinition, transform.position, false, -1, true);
			}
			break;
		}
		}
	}

	public override bool IsMaturePlant()
	{
		return true;
	}
}
