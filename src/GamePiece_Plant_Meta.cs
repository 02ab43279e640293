using UnityEngine;

public class GamePiece_Plant_Meta : GamePiece_Plant
{
	public override bool CanBeSelected()
	{
		GamePiece_Planter componentInParent = base.gameObject.GetComponentInParent<GamePiece_Planter>();
		return base.CanBeSelected() && (componentInParent == null || !componentInParent.CompletedChallenge());
	}

	public override bool CanInteractWith(GamePiece other)
	{
		if ((bool)base.transform.parent.GetComponent<GamePiece>() && base.transform.parent.GetComponent<GamePiece>().mType == PieceType.TriGem)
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
			bool flag = true;
			GamePiece_Planter componentInParent = base.gameObject.GetComponentInParent<GamePiece_Planter>();
			if ((bool)componentInParent && componentInParent.CompletedChallenge())
			{
				flag = false;
			}
			if (flag)
			{
				if ((bool)componentInParent)
				{
					componentInParent.RemoveGem(this);
					GetComponent<Collider>().enabled = false;
				}
				else
				{
					WorldInteraction.Instance().currentGrid.DestroyGridObject(base.gameObject);
				}
				GardenGame.Instance().metaInventory.TryAddItem(pieceDefinition, base.transform.position, false, -1, true);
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
