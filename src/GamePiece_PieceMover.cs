using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_PieceMover : GamePiece
{
	public GameObject warpParticlePrefab;

	public float moveDelay;

	private List<GridCoordAxial> mEmptyAndAdjacent = new List<GridCoordAxial>();

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		if (type == GameplayEventType.Spawned)
		{
			List<GridCoordAxial> list = new List<GridCoordAxial>();
			GridUtilities.GetRingLocations(gridLocation, 1, list);
			foreach (GridCoordAxial item in list)
			{
				GamePiece gamePieceAt = ownerGrid.GetGamePieceAt(item);
				if (gamePieceAt != null && gamePieceAt.mType == PieceType.None)
				{
					mEmptyAndAdjacent.Add(item);
					gamePieceAt.SetHighlightState(HighlightState.ValidTarget);
				}
			}
			WorldInteraction.Instance().StartMoveMode(this);
			CylelinAnalytics.AddToCumulativeStat("PieceMoverUsed", 1f);
		}
	}

	public override bool PrefabCheckIsValidDragTarget(GamePiece target)
	{
		List<GridCoordAxial> list = new List<GridCoordAxial>();
		GridUtilities.GetRingLocations(target.gridLocation, 1, list);
		foreach (GridCoordAxial item in list)
		{
			GamePiece gamePieceAt = target.myGrid.GetGamePieceAt(item);
			if (gamePieceAt != null && gamePieceAt.mType == PieceType.None)
			{
				return true;
			}
		}
		return false;
	}

	public override bool CanInteractWith(GamePiece other)
	{
		if (mEmptyAndAdjacent.Count > 0 && mEmptyAndAdjacent.Contains(other.gridLocation))
		{
			return true;
		}
		return false;
	}

	public override void DoInteraction(GamePiece other)
	{
		StartCoroutine(DoMove(other));
	}

	private IEnumerator DoMove(GamePiece other)
	{
		IncrementActionCount();
		GamePiece parent = base.transform.parent.GetComponent<GamePiece>();
		base.transform.parent = null;
		other.SetHighlightState(HighlightState.Default);
		if ((bool)warpParticlePrefab)
		{
			GameObject gameObject = Object.Instantiate(warpParticlePrefab, base.transform.position, warpParticlePrefab.transform.rotation);
			gameObject.transform.SetParent(parent.transform);
			Object.Destroy(gameObject, 10f);
		}
		yield return new WaitForSeconds(moveDelay);
		Vector3 position = myGrid.CalculateObjectWorldPosForGridPosition(other.gridLocation);
		position.y = other.transform.position.y;
		parent.transform.position = position;
		parent.transform.parent = other.transform;
		parent.gridLocation = other.gridLocation;
		GamePiece_Monolith component = parent.GetComponent<GamePiece_Monolith>();
		if (component != null)
		{
			component.CleanupBeams();
			component.CheckForBrokenBeams();
			component.mProcessed = false;
		}
		foreach (GamePiece_Monolith mMonolith in myGrid.mMonoliths)
		{
			mMonolith.CheckForConnections();
		}
		foreach (GridCoordAxial item in mEmptyAndAdjacent)
		{
			GamePiece gamePieceAt = myGrid.GetGamePieceAt(item);
			gamePieceAt.SetHighlightState(HighlightState.Default);
		}
		MetaWorldCamera.Instance().EndCameraOverrideByID("MoverZoom");
		DecrementActionCount();
		Object.Destroy(base.gameObject);
	}
}
