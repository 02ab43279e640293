using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "GamePiece Definition")]
public class GamePieceDefinition : ScriptableObject {
    public float stackHeight;
	
	public I2.Loc.LocalizedString displayName;

	public I2.Loc.LocalizedString description;

	public int energyCost = 1000;

	public int addCount = 1;

	public GameplayEventActionLink[] eventActions;

	public GamePiece spawnPrefab;

	public GameObject patternPreviewPrefab;

	[Tooltip("Optional prefab object to use for UI display. if not set, will use spawnPrefab directly")]
	public GameObject uiOverridePrefab;

	public float uiPrefabScale = 1;

	public string uiPrefabAnimationBool;

	public int areaOfEffectRadius = 0;

	public GameObject overrideValidTargetPrefab;

	public GameObject overrideHoverHighlightPrefab;

/// <summary>
	/// The types of piece that can be placed into inventory when this piece hits the end of its life
	/// </summary>
	public List<PieceType> inventoryPlacementPieceTypes;

	/// <summary>
	/// This variable is intentionally distinct from the prefab reference. Because this is a pfb asset, it will work in windows
	/// but we cannot rely on that in apple world.
	/// </summary>
	public string unlockSaveKey;
}
