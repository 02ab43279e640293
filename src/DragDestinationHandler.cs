/*
 * Contract for drop targets: checking a dragged piece, showing highlights, accepting a release,
 * and providing a hover preview prefab.
 */
using UnityEngine;

public interface DragDestinationHandler
{
    bool IsValidDragTargetFor(GamePieceDefinition draggingPieceDef);
    void SetHighlightState(HighlightState highlightState);
    void DoDragRelease(GamePieceDefinition draggingPieceDef);

    GameObject GetDragHoverPreviewPrefab(GamePieceDefinition draggingPieceDef);
}
