/*
 * One place on a grid where a HexPattern was found.
 */
using System.Collections.Generic;

public class PatternInstance
{
    // 60 degree steps, as GridUtilities.RotateCubeCoord takes them
    public int rotation;
    // the board cells of the pattern's cells, in the pattern's order
    public List<GridCoordAxial> locations = new List<GridCoordAxial>();
}
