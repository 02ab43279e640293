/*
 * Plants seedlings across its grid, one after another, then removes itself. The Spawned event
 * starts DoGrowth and adds one to the SeedShowerUsed stat. DoGrowth collects every empty top-level
 * piece and starts a staggered DoSpawnPlant for each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_SeedShower : GamePiece
{
    public float growthDelay = 1.0f;

    public ActionObjectList aolPerPlant;

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);

        switch(type)
        {
            case GameplayEventType.Spawned:
            {
                StartCoroutine(DoGrowth(ownerGrid));
                CylelinAnalytics.AddToCumulativeStat("SeedShowerUsed", 1f);
            }
            break;
        }
    }

    private IEnumerator DoGrowth(HexGrid ownerGrid)
    {
        IncrementActionCount();

        yield return new WaitForSeconds(growthDelay);

        transform.SetParent(null);

        List<GamePiece> openSpots = new List<GamePiece>();
        myGrid.IterateGridGamePieces(HexGrid.PieceFilter.TOP,
            (gamePiece) =>
            {
                if(gamePiece.mType == PieceType.Empty)
                {
                    openSpots.Add(gamePiece);
                }
            }
        );

        // Spots start 0.25 s apart. With four spots they start at 0, 0.25, 0.5 and 0.75 s and
        // delay ends at 1.0, so the wait below lasts 4 s.
        float delay = 0;
        foreach (GamePiece p in openSpots)
        {
            StartCoroutine(DoSpawnPlant(p, delay));

            delay += 0.25f;
        }

        yield return new WaitForSeconds(delay + 3f);

        myGrid.DestroyGridObject(gameObject, true);

        yield return new WaitForSeconds(0.5f);

        DecrementActionCount();
    }

    /// <summary>
    /// When aolPerPlant is assigned it runs on the empty piece and finishes first. The first entry
    /// of the game definition's plant prefabs is then spawned at that cell.
    /// </summary>
    private IEnumerator DoSpawnPlant(GamePiece basePiece, float delay)
    {
        yield return new WaitForSeconds(delay);

        if(aolPerPlant)
        {
            yield return ActionObjectEngine.Instance().ExecuteAOL(aolPerPlant, basePiece);
        }

        myGrid.SpawnGamePiece(basePiece.gridLocation, BoardHandler.Instance().gameDef.mPlantPrefabs[0]);
    }
}
