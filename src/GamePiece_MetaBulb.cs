/*
 * Bulb that, when a game round finishes, leaves its parent, has growthReplacementPrefab spawned at
 * its cell on ownerGrid, and is then destroyed.
 */
using UnityEngine;

public class GamePiece_MetaBulb : GamePiece
{
    public GamePiece growthReplacementPrefab;

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);
        if(type  == GameplayEventType.GameRoundFinished)
        {
            GridCoordAxial pos = gridLocation;
            gameObject.transform.SetParent(null);
            ownerGrid.SpawnGamePiece(pos, growthReplacementPrefab, true);
            GameObject.DestroyObject(gameObject);
        }
    }
}
