/*
 * Drag-and-drop destination for a gem table slot. Whether it accepts a piece, how it reacts to
 * highlighting and what a release does all come from callbacks set by its owner. SetHighlightState
 * swaps pooled highlight objects, built from GardenGame prefabs through ObjectPools, as the state
 * changes, and OnDestroy returns them by switching to Default.
 */
using UnityEngine;

public class GemTableDragTarget : MonoBehaviour, DragDestinationHandler {

	public delegate bool ValidateDragTarget(GamePieceDefinition draggingPieceDef, GemTableDragTarget targetObj);

	public delegate void DoSetHighlightState(HighlightState highlightState, GemTableDragTarget targetObj);

	public delegate void OnDoDragRelease(GamePieceDefinition definition, GemTableDragTarget targetObj);


	public int slotID;

	public ValidateDragTarget onValidateDragTarget;
	public DoSetHighlightState onSetHighlightState;
	public OnDoDragRelease onDragRelease;

	GameObject validTargetHighlight;
	GameObject hoverHighlight;

	HighlightState mHighlightState;

	public bool IsValidDragTargetFor(GamePieceDefinition draggingPieceDef)
	{
		// With no validator assigned, nothing can be dropped here.
		if(onValidateDragTarget != null)
		{
			return onValidateDragTarget(draggingPieceDef, this);
		}
		return false;
	}

	public void SetHighlightState(HighlightState newState)
	{
		// Unity's overloaded equality reports a destroyed component as null, which guards calls
		// made after destruction.
		if(this == null)
		{
			Debug.LogError("GemTableDragTarget has null transform in SetHighlightState!");
			return;
		}

		// The visual for the old state goes back to its pool first, so setting the same state
		// again recycles it and fetches a fresh one.
		switch (mHighlightState)
		{
			case HighlightState.ValidTarget:
				if (validTargetHighlight == null)
				{
					Debug.LogError("GemTableDragTarget.SetHighlightState has null validTargetHighlight when leaving ValidTarget state");
				}
				ObjectPools.Instance().RecycleGeneric(GardenGame.Instance().fx_GemTargetHightlight, validTargetHighlight);
				validTargetHighlight = null;
				break;

			case HighlightState.InventoryDragHover:
				// The hover highlight is optional: if GardenGame has no prefab for it, hover
				// states show nothing.
				if (GardenGame.Instance().fx_GemTargetHoverHighlight)
				{
					if(hoverHighlight == null)
					{
						Debug.LogError("GemTableDragTarget.SetHighlightState has null hoverHighlight when leaving ValidTarget state");
					}
					ObjectPools.Instance().RecycleGeneric(GardenGame.Instance().fx_GemTargetHoverHighlight, hoverHighlight);
				}
				hoverHighlight = null;
				break;
		     
		}

		mHighlightState = newState;

		switch (newState)
		{
			case HighlightState.ValidTarget:
				if (validTargetHighlight == null)
				{
					validTargetHighlight = ObjectPools.Instance().GetGeneric(GardenGame.Instance().fx_GemTargetHightlight);
					validTargetHighlight.transform.SetPositionAndRotation(transform.position, transform.rotation);
				}

				break;
			case HighlightState.InventoryDragHover:
				if ((hoverHighlight == null) && GardenGame.Instance().fx_GemTargetHoverHighlight)
				{
					hoverHighlight = ObjectPools.Instance().GetGeneric(GardenGame.Instance().fx_GemTargetHoverHighlight);
					hoverHighlight.transform.SetPositionAndRotation(transform.position, transform.rotation);
				}
				break;
		}

		// The owner's callback runs only after the pooled visuals have been updated.
		if(onSetHighlightState != null)
		{
			onSetHighlightState(newState, this);
		}

	}

	public void DoDragRelease(GamePieceDefinition draggingPieceDef)
	{
		if(onDragRelease != null)
		{
			onDragRelease(draggingPieceDef, this);
		}
	}

	void OnDestroy()
	{
		// Default has no visual, so this only returns any highlight still held to its pool.
		SetHighlightState(HighlightState.Default);
	}

	public GameObject GetDragHoverPreviewPrefab(GamePieceDefinition draggingPiece)
	{
		// The hover preview is always the dragged piece's spawn prefab.
		return draggingPiece.spawnPrefab.gameObject;
	}
}
