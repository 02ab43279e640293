/*
 * Finds HexPatterns on a HexGrid.
 */
using System.Collections.Generic;

public static class PatternUtilities
{
    /// <summary>
    /// Tries every grid cell as the pattern's origin, in each of the six rotations. A pattern cell matches the
    /// topmost piece on its board cell when the types are equal or the pattern cell is of wildcardType; cells in
    /// excludePieces never match.
    /// </summary>
    public static bool FindAPatternMatch(HexGrid grid, HexPattern pattern, PieceType wildcardType, List<GridCoordAxial> excludePieces, out PatternInstance foundPattern)
    {
        foundPattern = null;
        if (pattern.cells.Length == 0)
        {
            return false;
        }

        List<GridCoordAxial> locations = new List<GridCoordAxial>();
        foreach (GridCoordAxial origin in grid.gridLookup.Keys)
        {
            GridCoordCube originCube = GridUtilities.ConvertAxialToCube(origin);
            for (int rotation = 0; rotation < 6; rotation++)
            {
                locations.Clear();
                bool matches = true;
                foreach (HexPattern.Cell cell in pattern.cells)
                {
                    GridCoordCube offset = GridUtilities.RotateCubeCoord(GridUtilities.ConvertAxialToCube(cell.offset), rotation);
                    GridCoordAxial location = GridUtilities.ConvertCubeToAxial(GridUtilities.AddCubeCoord(originCube, offset));
                    GamePiece piece = grid.GetGamePieceAt(location, true);
                    if (piece == null || excludePieces.Contains(location) || (cell.type != wildcardType && piece.mType != cell.type))
                    {
                        matches = false;
                        break;
                    }
                    locations.Add(location);
                }

                if (matches)
                {
                    foundPattern = new PatternInstance { rotation = rotation, locations = locations };
                    return true;
                }
            }
        }
        return false;
    }
}
