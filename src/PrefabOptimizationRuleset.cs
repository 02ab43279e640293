/*
 * Serializable data for a ruleset asset that maps each default mesh to replacement meshes, each
 * keyed by a maximum height above neighbors.
 */
using UnityEngine;

[System.Serializable]
public class MeshReplaceInfo
{
    public float maxHeightAboveNeighbors;
    public Mesh replaceWithMesh;
}

[System.Serializable]
public class MeshReplaceSet
{
    public Mesh defaultMesh;
    public MeshReplaceInfo[] replacementMeshes;
}

[CreateAssetMenu(menuName = "Grid Object Replacement Rulesets")]
public class PrefabOptimizationRuleset : ScriptableObject
{
    public MeshReplaceSet[] rules;
}
