/*
 * Builds a small 3D model of a HexPattern under a given root, for the pattern screen.
 */
using UnityEngine;

public static class PatternWorldPreview
{
    /// <summary>
    /// One preview object per pattern cell, at the cell's place on a hex grid local to root (the piece's
    /// pattern preview prefab, or a bare marker for a cell of wildcardType); previewCenter is their world centre.
    /// </summary>
    public static void SpawnPatternPreview(HexPattern pattern, GameObject root, PieceType wildcardType, out Vector3 previewCenter)
    {
        previewCenter = root.transform.position;
        if (pattern.cells.Length == 0)
        {
            return;
        }

        Vector3 sum = Vector3.zero;
        foreach (HexPattern.Cell cell in pattern.cells)
        {
            GameObject preview;
            if (cell.type == wildcardType)
            {
                preview = new GameObject("Wildcard");
                preview.transform.SetParent(root.transform, false);
            }
            else
            {
                preview = Object.Instantiate(GardenGame.Instance().GetPatternPreviewPrefab(cell.type), root.transform, false);
            }
            preview.transform.localPosition = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(cell.offset), GridUtilities.GRID_RADIUS);
            sum += preview.transform.position;
        }
        previewCenter = sum / pattern.cells.Length;
    }
}
