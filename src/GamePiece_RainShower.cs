/*
 * Upgrades plants around itself, then removes itself. The Spawned event starts DoGrowth and adds
 * one to the RainShowers stat. After growthDelay seconds, every plant on its own cell or the ring
 * of radius 1 around it is replaced by its next plant level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GamePiece_RainShower : GamePiece
{
    public float growthDelay = 1.0f;

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);

        switch(type)
        {
            case GameplayEventType.Spawned:
            {
                StartCoroutine(DoGrowth(ownerGrid));
                CylelinAnalytics.AddToCumulativeStat("RainShowers", 1f);
            }
            break;
        }
    }

    private IEnumerator DoGrowth(HexGrid ownerGrid)
    {
        // Detached so it no longer moves with or depends on the piece it spawned under, and the
        // action count stays raised from before the delay until half a second after the upgrades.
        transform.SetParent(null);

        IncrementActionCount();

        yield return new WaitForSeconds(growthDelay);

        List<GridCoordAxial> ringLocations = new List<GridCoordAxial>();
        GridUtilities.GetRingLocations(gridLocation, 1, ringLocations);
        ringLocations.Add(gridLocation);

        List<GamePiece_Plant> plants = new List<GamePiece_Plant>();
        for(int i=0; i<ringLocations.Count; ++i)
        {
            GamePiece gamePiece = ownerGrid.GetGamePieceAt(ringLocations[i]);
            if(gamePiece)
            {
                // Only the topmost object on each cell is tested, so a plant buried under another
                // piece is not counted.
                GamePiece subPiece = ownerGrid.GetTopMostObject(gamePiece.gameObject).GetComponent<GamePiece>();
                if(subPiece != null && subPiece is GamePiece_Plant)
                {
                    plants.Add(subPiece as GamePiece_Plant);
                }
            }
        }

        for(int i=0; i<plants.Count; ++i)
        {
            GamePiece_Plant plant = plants[i];
            GamePiece nextPlantLevelPrefab = plant.nextPlantLevelPrefab;
            GridCoordAxial gridLocation = plant.gridLocation;
            
            // Replaced only when the next-level prefab is itself a plant: the old object is
            // destroyed and the new one spawned at the recorded location.
            if(nextPlantLevelPrefab != null && nextPlantLevelPrefab is GamePiece_Plant)
            {
                myGrid.DestroyGridObject(plant.gameObject);
                ownerGrid.SpawnGamePiece(gridLocation, nextPlantLevelPrefab);
            }

        }
        yield return new WaitForSeconds(0.5f);

        DecrementActionCount();

        Destroy(gameObject);
    }
};
