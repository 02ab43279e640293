/*
 * The set of HexPatterns the game uses, as an asset that GardenGame holds. Written by issue "Tend
 * the meta garden".
 */
using System.Collections.Generic;
using UnityEngine;

public class PatternCollection : ScriptableObject
{
    public List<HexPattern> patterns = new List<HexPattern>();
}
