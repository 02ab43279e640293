/*
 * A pattern of piece types on hex cells, as an asset. The meta garden's tables ask for one, and
 * MetaPatternManager looks for it on the board. Written by issue "Tend the meta garden".
 */
using UnityEngine;

public class HexPattern : ScriptableObject
{
}
