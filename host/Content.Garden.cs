// The meta garden's part of the scenes: gems and their drop targets on the GameState prefab, the meta inventory and
// pattern screens in the MenuScene, and in World1 a gem planter with its unlock, a pattern table, a bulb and the daily mosaic.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Content
    {
        // GameState prefab fields (called from BuildGameState).
        static void GameState_Garden(GardenGame game)
        {
            // gems go into planter slots; the meta plant that grows from the bulb goes back onto dirt
            GamePieceDefinition redGem = Gem("RedTriGem1", PieceType.Meta_GemRed, PieceType.TriGem);
            game.allMetaInventoryItemPossibilities = new[] { redGem, Gem("BlueTriGem1", PieceType.Meta_GemBlue, PieceType.TriGem), Gem("YellowTriGem1", PieceType.Meta_GemYellow, PieceType.TriGem), Gem("RedTriGemPickup", PieceType.Meta_GemRed, PieceType.TriGem), Gem("MetaPlant", PieceType.Plant_Meta3, PieceType.Meta_Dirt) };
            // a round pays out the red gem
            game.defaultGameDef.rewardItem = redGem;
            GameObject target = new GameObject("GemDragTarget");
            target.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            game.dragTargetPrefab = target.AddComponent<GemTableDragTarget>();
            game.fx_GemTargetHightlight = new GameObject("GemTargetHighlight");
            game.fx_GemTargetHoverHighlight = new GameObject("GemTargetHover");

            // a triangle of three Plant1
            HexPattern pattern = ScriptableObject.CreateInstance<HexPattern>();
            pattern.name = "Triangle";
            pattern.cells = new[] { PatternCell(0, 0), PatternCell(1, 0), PatternCell(0, 1) };
            game.patterns = ScriptableObject.CreateInstance<PatternCollection>();
            game.patterns.patterns.Add(pattern);
        }

        static HexPattern.Cell PatternCell(int q, int r)
        {
            return new HexPattern.Cell { offset = new GridCoordAxial(q, r), type = PieceType.Plant1 };
        }

        static GamePieceDefinition Gem(string name, PieceType type, PieceType placedOn)
        {
            GamePieceDefinition def = ScriptableObject.CreateInstance<GamePieceDefinition>();
            def.name = name;
            def.inventoryPlacementPieceTypes = new List<PieceType> { placedOn };
            def.spawnPrefab = MetaPiece<GamePiece_Plant_Meta>(name, type, def);
            return def;
        }

        static T MetaPiece<T>(string name, PieceType type, GamePieceDefinition def) where T : GamePiece
        {
            GameObject go = new GameObject(name);
            go.AddComponent<BoxCollider>();
            T piece = go.AddComponent<T>();
            piece.mType = type;
            piece.bCanBeSelected = true;
            piece.pieceDefinition = def;
            return piece;
        }

        static partial void MenuScene_Garden(UIManager manager, GameObject ui)
        {
            // kept with the UI across scene loads
            Child("MetaPatternManager", ui).AddComponent<MetaPatternManager>();

            UIScreen_MetaInventory inventory = manager.screen_metaInventory;
            GameObject ig = inventory.gameObject;
            ig.AddComponent<Animator>();
            inventory.inputBlocker = Child("InputBlocker", ig).transform;
            inventory.inventoryUI = InventoryBar<UI_InventoryDisplay>("MetaInventory", ig, new Vector3(300, 80, 0));
            UI_MetaTransplant transplant = ig.AddComponent<UI_MetaTransplant>();
            Btn("BTN_Transplant", ig, transplant.AddToInventory);

            UIScreen_MetaPatterns patterns = Child("MetaPatternsScreen", ui).AddComponent<UIScreen_MetaPatterns>();
            patterns.previewListRoot = Child("PatternList", patterns.gameObject).transform;
            patterns.previewPrefab = Child("PatternPreview", patterns.gameObject).AddComponent<UIWidget_MetaPatternPreview>();
            patterns.previewPrefab.patternPreviewRoot = Child("Root", patterns.previewPrefab.gameObject);
        }

        static partial void World1_Garden()
        {
            GardenGame game = GardenGame.Instance();
            HexGrid grid = Object.FindObjectOfType<HexGrid>();    // the world grid

            // two gem slots wanting red and blue; filling them opens the gate
            GameObject gemPlanter = Planter("GemPlanter", new Vector3(5, 1, 22), new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0) }, new[] { PieceType.Meta_GemRed, PieceType.Meta_GemBlue });
            GameObject unlockGo = Inactive("GemPlanterUnlock", null);
            PlanterCollectionUnlock unlock = unlockGo.AddComponent<PlanterCollectionUnlock>();
            unlock.planters = new[] { gemPlanter.GetComponent<GamePiece_Planter>() };
            unlock.aolSequencePerPlanter = new ActionListParameterPair[0];
            unlock.targetAOLExecutor = Gate("GemPlanterGate", "GemPlanterReward");
            unlockGo.SetActive(true);
            View("GemPlanterView", gemPlanter, unlock);
            gemPlanter.SetActive(true);

            // the pattern table and a bulb on dirt, on the world grid
            GamePieceDefinition tableDef = ScriptableObject.CreateInstance<GamePieceDefinition>();
            tableDef.eventActions = new[] { new GameplayEventActionLink { type = GameplayEventType.OnMouseClick,
                AOL = Aol("Touched", Act<AO_SendMessage>(a => { a.functionName = "OnTouched"; a.targetParameterName = ""; })) } };
            GameObject tableGo = Inactive("PatternTable", grid.gameObject);
            tableGo.AddComponent<BoxCollider>();
            GamePiece_MetaPatternTable table = tableGo.AddComponent<GamePiece_MetaPatternTable>();
            table.pieceDefinition = tableDef;
            table.bCanBeSelected = true;
            table.gridLocation = GridUtilities.PositionToAxial(new Vector3(8, 0, 14), GridUtilities.GRID_RADIUS);
            table.desiredPattern = game.patterns.patterns[0];
            table.activatedChild = Inactive("Activated", tableGo).transform;
            tableGo.transform.position = grid.CalculateObjectWorldPosForGridPosition(table.gridLocation);
            tableGo.SetActive(true);

            GamePiece dirt = Child("BulbDirt", grid.gameObject).AddComponent<GamePiece>();
            dirt.mType = PieceType.Meta_Dirt;
            dirt.gridLocation = GridUtilities.PositionToAxial(new Vector3(-8, 0, 14), GridUtilities.GRID_RADIUS);
            dirt.transform.position = grid.CalculateObjectWorldPosForGridPosition(dirt.gridLocation);
            GamePiece_MetaBulb bulb = Child("Bulb", dirt.gameObject).AddComponent<GamePiece_MetaBulb>();
            bulb.tag = GamePiece.TAG_STACKED;
            bulb.gridLocation = dirt.gridLocation;
            bulb.growthReplacementPrefab = game.allMetaInventoryItemPossibilities[4].spawnPrefab;

            // two blue gems lying on the world grid, picked up by a touch
            for (int i = 0; i < 2; i++)
            {
                GamePiece gem = Object.Instantiate(game.allMetaInventoryItemPossibilities[1].spawnPrefab, grid.transform);
                gem.name = "BlueGem";
                gem.gridLocation = GridUtilities.PositionToAxial(new Vector3(-4 - 3 * i, 0, 16), GridUtilities.GRID_RADIUS);
                gem.transform.position = grid.CalculateObjectWorldPosForGridPosition(gem.gridLocation);
            }

            // the daily mosaic: seven slots of a hex on a tri-grid, two red and a blue gem and one blank each day
            List<Vector3> slots = new List<Vector3> { Vector3.zero };
            for (int i = 0; i < 6; i++)
            {
                slots.Add(Quaternion.Euler(0, 60 * i, 0) * new Vector3(0, 0, 0.866f));
            }
            GameObject mosaicPlanter = Planter("MosaicPlanter", new Vector3(-5, 1, 22), slots.ToArray(), new PieceType[7]);
            GameObject mosaicGo = Inactive("DailyMosaic", null);
            PCTriGridUnlock mosaic = mosaicGo.AddComponent<PCTriGridUnlock>();
            mosaic.planters = new[] { mosaicPlanter.GetComponent<GamePiece_Planter>() };
            mosaic.aolSequencePerPlanter = new ActionListParameterPair[0];
            mosaic.targetAOLExecutor = Gate("MosaicGate", "MosaicReward");
            mosaic.blankCount = 1;
            mosaic.blanks = EngineLoop.BuildAsset(() => new GameObject("Blank"));
            mosaic.previewRoot = Child("MosaicPreview", mosaicGo);
            mosaic.GridCenter = mosaicPlanter.transform;
            GameObject hint = EngineLoop.BuildAsset(() => new GameObject("MosaicHint"));
            mosaic.pieceTypeCount.Add(new PCTriGridUnlock.PieceCount { count = 2, type = PieceType.Meta_GemRed, hint = hint });
            mosaic.pieceTypeCount.Add(new PCTriGridUnlock.PieceCount { count = 1, type = PieceType.Meta_GemBlue, hint = hint });
            mosaicGo.SetActive(true);
            // looked at from straight above, so that no slot hides another
            CameraOverrideParms mosaicView = View("MosaicView", mosaicPlanter, mosaic).overrideParms;
            mosaicView.orientToTargetTransform = true;
            mosaicView.rotationOffset = new Vector3(90, 0, 0);
            mosaicPlanter.SetActive(true);
        }

        static GameObject Planter(string name, Vector3 position, Vector3[] slots, PieceType[] desired)
        {
            GameObject go = Inactive(name, null);
            go.transform.position = position;
            GamePiece_Planter planter = go.AddComponent<GamePiece_Planter>();
            planter.childSlots = new List<Transform>();
            for (int i = 0; i < slots.Length; i++)
            {
                GameObject slot = Child("Slot" + i, go);
                slot.transform.localPosition = slots[i];
                planter.childSlots.Add(slot.transform);
            }
            planter.desiredPieceTypes = desired;
            return go;
        }

        // an executor that shows a hidden reward object
        static ActionObjectExecutor Gate(string name, string rewardName)
        {
            return Executor(name, Pair(Aol("Show", Act<AO_ActivateDeactivate>(a => { a.targetParameterName = "reward"; a.activeState = true; })),
                "reward", Inactive(rewardName, null)));
        }

        // the zone the player touches to look at a table, which brings up the meta inventory
        static CameraOverrideTrigger View(string name, GameObject planter, PlanterCollectionUnlock unlock)
        {
            GameObject go = Child(name, planter);
            go.AddComponent<BoxCollider>();
            CameraOverrideTrigger trigger = go.AddComponent<CameraOverrideTrigger>();
            trigger.mPlanters = unlock;
            trigger.overrideParms.distanceOverride = 4f;
            return trigger;
        }
    }
}
