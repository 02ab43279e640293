/*
 * The set of HexPatterns the game uses, as an asset that GardenGame holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatternCollection : ScriptableObject
{
    public List<HexPattern> patterns = new List<HexPattern>();
}
