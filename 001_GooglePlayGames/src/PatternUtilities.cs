/*
 * Finds HexPatterns on a HexGrid. Written by issue "Tend the meta garden".
 */
using System.Collections.Generic;

public static class PatternUtilities
{
    public static bool FindAPatternMatch(HexGrid grid, HexPattern pattern, PieceType wildcardType, List<GridCoordAxial> excludePieces, out PatternInstance foundPattern)
    {
        throw new System.NotImplementedException("PatternUtilities.FindAPatternMatch: written by issue \"Tend the meta garden\"");
    }
}
