/*
 * Runs a one-shot mover piece that shifts the piece it is attached to onto a neighbouring empty
 * tile. On spawn it records and highlights the empty tiles in the ring around it and enters move
 * mode. Once an allowed target is chosen, DoMove reparents the carried piece to that tile,
 * rebuilds monolith beams, clears the highlights and destroys the mover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_PieceMover : GamePiece
{
	public GameObject warpParticlePrefab;

	public float moveDelay;

	/// <summary>
	/// Ring-1 tiles whose piece has type None, found at spawn; these are the only tiles
	/// CanInteractWith accepts.
	/// </summary>
	private List<GridCoordAxial> mEmptyAndAdjacent = new List<GridCoordAxial>();

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		if (type == GameplayEventType.Spawned)
		{
			List<GridCoordAxial> ringLocations = new List<GridCoordAxial>();
			GridUtilities.GetRingLocations(gridLocation, 1, ringLocations);
			foreach (GridCoordAxial location in ringLocations)
			{
				GamePiece piece = ownerGrid.GetGamePieceAt(location);
				if (piece != null && piece.mType == PieceType.None)
				{
					mEmptyAndAdjacent.Add(location);
					piece.SetHighlightState(HighlightState.ValidTarget);
				}
			}
			WorldInteraction.Instance().StartMoveMode(this);
			CylelinAnalytics.AddToCumulativeStat("PieceMoverUsed", 1f);
		}
	}

	/// <summary>
	/// A target is valid when at least one of its six neighbours holds an empty (None) piece.
	/// </summary>
	public override bool PrefabCheckIsValidDragTarget(GamePiece target)
	{
		List<GridCoordAxial> ringLocations = new List<GridCoordAxial>();
		GridUtilities.GetRingLocations(target.gridLocation, 1, ringLocations);
		foreach (GridCoordAxial location in ringLocations)
		{
			GamePiece piece = target.myGrid.GetGamePieceAt(location);
			if (piece != null && piece.mType == PieceType.None)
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
		// The mover is a child of the piece it carries; it detaches first so the carried piece
		// does not drag it along.
		GamePiece parent = transform.parent.GetComponent<GamePiece>();
		transform.parent = null;
		other.SetHighlightState(HighlightState.Default);
		if (warpParticlePrefab)
		{
			GameObject warpParticles = Object.Instantiate(warpParticlePrefab, transform.position, warpParticlePrefab.transform.rotation);
			// The particles are parented to the carried piece, so they follow it when it is moved
			// after the delay.
			warpParticles.transform.SetParent(parent.transform);
			Object.Destroy(warpParticles, 10f);
		}
		yield return new WaitForSeconds(moveDelay);
		Vector3 position = myGrid.CalculateObjectWorldPosForGridPosition(other.gridLocation);
		// Keeps the target tile's height rather than the grid's computed height.
		position.y = other.transform.position.y;
		parent.transform.position = position;
		parent.transform.parent = other.transform;
		parent.gridLocation = other.gridLocation;
		GamePiece_Monolith movedMonolith = parent.GetComponent<GamePiece_Monolith>();
		// A moved monolith loses all its beams and also cuts any beam crossing its new tile, then
		// is marked unprocessed.
		if (movedMonolith != null)
		{
			movedMonolith.CleanupBeams();
			movedMonolith.CheckForBrokenBeams();
			movedMonolith.mProcessed = false;
		}
		// Every registered monolith searches again, so beams can form to or across the new
		// position.
		foreach (GamePiece_Monolith monolith in myGrid.mMonoliths)
		{
			monolith.CheckForConnections();
		}
		foreach (GridCoordAxial location in mEmptyAndAdjacent)
		{
			myGrid.GetGamePieceAt(location).SetHighlightState(HighlightState.Default);
		}
		MetaWorldCamera.Instance().EndCameraOverrideByID("MoverZoom");
		DecrementActionCount();
		Object.Destroy(gameObject);
	}
}
