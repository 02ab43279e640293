/*
 * Builds a small 3D model of a HexPattern under a given root, for the pattern screen. Written by
 * issue "Tend the meta garden".
 */
using UnityEngine;

public static class PatternWorldPreview
{
    public static void SpawnPatternPreview(HexPattern pattern, GameObject root, PieceType wildcardType, out Vector3 previewCenter)
    {
        throw new System.NotImplementedException("PatternWorldPreview.SpawnPatternPreview: written by issue \"Tend the meta garden\"");
    }
}
