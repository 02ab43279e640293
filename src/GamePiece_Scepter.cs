/*
 * Upgrades the plant it spawns on top of. PostSpawnInit starts DoGrowth, and the Spawned event
 * adds one to the ScepterUsed stat. After growthDelay seconds, the parent plant is upgraded. When
 * lightningPrefab is set, every plant of the same type connected to it through neighboring cells
 * is upgraded too, with a lightning effect along each link. The piece destroys itself half a
 * second after the upgrades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GamePiece_Scepter : GamePiece
{
    public GameObject lightningPrefab;

    public float growthDelay = 1.0f;

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);

        switch(type)
        {
            case GameplayEventType.Spawned:
            {
                CylelinAnalytics.AddToCumulativeStat("ScepterUsed", 1f);
            }
            break;
        }
    }

    public override void PostSpawnInit(HexGrid inGrid)
    {
        base.PostSpawnInit(inGrid);

        StartCoroutine(DoGrowth(inGrid));
    }

    private IEnumerator DoGrowth(HexGrid ownerGrid)
    {        
        IncrementActionCount();

        yield return new WaitForSeconds(growthDelay);

        // The target is whatever piece is the parent when the delay ends, and only a
        // GamePiece_Plant there leads to any upgrade.
        GamePiece targetObject = gameObject.transform.parent.gameObject.GetComponent<GamePiece>();
        if(targetObject)
        {
            GamePiece subPiece = targetObject;
            if (subPiece != null && subPiece is GamePiece_Plant)
            {
                List<GamePiece_Plant>         plants          = new List<GamePiece_Plant>();
                GamePiece_Plant               rootPlant       = subPiece as GamePiece_Plant;
                List<PlantConnection>         plantConnections = new List<PlantConnection>(25);

                plants.Add(rootPlant);

                // Without lightningPrefab the connected search is skipped, so only the root plant
                // is upgraded.
                if(lightningPrefab)
                {
                    FindPlants(ownerGrid, gridLocation, rootPlant, rootPlant.mType, plants, plantConnections);

                    for(int i=0; i<plantConnections.Count; i++)
                    {
                        var conn = plantConnections[i];
                        // Each effect sits at the plant whose search found the link and faces the
                        // plant it found; it is destroyed after 2 s.
                        var rotation = Quaternion.LookRotation((conn.plant2.transform.position - conn.plant1.transform.position).normalized, Vector3.up);
                        
                        var go = Instantiate(lightningPrefab, conn.plant1.transform.position, rotation);
                        Destroy(go, 2.0f);
                    }
                }

                for(int i=0; i<plants.Count; ++i)
                {
                    GamePiece_Plant plant = plants[i];
                    GamePiece nextPlantLevelPrefab = plant.nextPlantLevelPrefab;
                    GridCoordAxial gridLocation = plant.gridLocation;
                    
                    if(nextPlantLevelPrefab != null && nextPlantLevelPrefab is GamePiece_Plant)
                    {
                        myGrid.DestroyGridObject(plant.gameObject);
                        ownerGrid.SpawnGamePiece(gridLocation, nextPlantLevelPrefab);
                    }

                }
            }
        }
       
        yield return new WaitForSeconds(0.5f);

        DecrementActionCount();
        
        Destroy(gameObject);
    }

    /// <summary>
    /// Depth-first flood fill: for each neighboring cell whose topmost object is an unvisited plant
    /// of the same type, it records a link from rootPlant, adds the plant and recurses from that
    /// cell. plants doubles as the visited set, so each plant joins once and cycles end. The caller
    /// adds the root beforehand, and the first call starts from the scepter's own grid location.
    /// Example: A next to B, B next to C gives links A→B, B→C and plants [A, B, C].
    /// </summary>
    static void FindPlants(HexGrid ownerGrid, GridCoordAxial loc, GamePiece_Plant rootPlant, PieceType type, List<GamePiece_Plant> plants, List<PlantConnection> plantConnections)
    {
        List<GridCoordAxial> ringLocations = new List<GridCoordAxial>();
        GridUtilities.GetRingLocations(loc, 1, ringLocations);

        for(int i=0; i<ringLocations.Count; ++i)
        {
            GridCoordAxial ringLocation = ringLocations[i];
            GamePiece gamePiece = ownerGrid.GetGamePieceAt(ringLocation);
            if(gamePiece)
            {
                // Get topmost object
                GamePiece subPiece = ownerGrid.GetTopMostObject(gamePiece.gameObject).GetComponent<GamePiece>();
                if(subPiece != null && subPiece is GamePiece_Plant)
                {
                    GamePiece_Plant plantPiece = subPiece as GamePiece_Plant;
                    if(plantPiece.mType == type && !plants.Contains(plantPiece))
                    {
                        plantConnections.Add(new PlantConnection()
                        {
                            plant1 = rootPlant,
                            plant2 = plantPiece
                        });
                        plants.Add(plantPiece);
                        FindPlants(ownerGrid, ringLocation, plantPiece, type, plants, plantConnections);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One lightning link, from the plant whose search found it to the plant found.
    /// </summary>
    struct PlantConnection
    {
        public GamePiece_Plant plant1;
        public GamePiece_Plant plant2;
    }
};
