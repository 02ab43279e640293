/*
 * A pattern of piece types on hex cells, as an asset. The meta garden's tables ask for one, and
 * MetaPatternManager looks for it on the board.
 */
using UnityEngine;

public class HexPattern : ScriptableObject
{
    [System.Serializable]
    public struct Cell
    {
        public GridCoordAxial offset;
        public PieceType type;
    }

    // offsets are relative to the pattern's origin; a cell of the caller's wildcard type matches any piece
    public Cell[] cells = new Cell[0];
}
