// The board round's part: on the GameState prefab the game definition with its pieces (dirt, grass, water, six plant
// levels, two monoliths, rabbit, rabbit hole, armadillo, pickup) and the highlights; in World1 the world grid, a board
// node (NavNode + PointOfInterest_GameBoard, its template tiles, play button and guide creature) joined from the home
// node, and WorldInteraction; in the MenuScene the playing, powerup, game-over, gameplay-modes and leaderboard widgets.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Content
    {
        // Starts an inventory item's drag when the pointer goes down on it (an EventTrigger in the editor).
        public class ItemPress : MonoBehaviour, IPointerDownHandler
        {
            public void OnPointerDown(PointerEventData eventData)
            {
                GetComponent<UI_InventoryItemDisplay>().StartDrag();
            }
        }

        static partial void GameState_Board(GardenGame game);

        static partial void GameState_Board(GardenGame game)
        {
            game.validTargetHighlightPrefab = game.validTargetHighlightPrefab ?? new GameObject("ValidTargetHighlight");
            game.hoverHighlightPrefab = game.hoverHighlightPrefab ?? new GameObject("HoverHighlight");
            game.patternHighlightPrefab = game.patternHighlightPrefab ?? new GameObject("PatternHighlight");
            game.fx_plantGrowthPrefab = game.fx_plantGrowthPrefab ?? new GameObject("PlantGrowthFX");
            game.fx_plantDestroyPrefab = game.fx_plantDestroyPrefab ?? new GameObject("PlantDestroyFX");

            GameDefinition def = ScriptableObject.CreateInstance<GameDefinition>();
            def.name = "BoardGame";
            def.mDirtPrefab = Piece<GamePiece>("Dirt", PieceType.Empty, 0);
            def.mGrassPrefab = Piece<GamePiece>("Grass", PieceType.Grass, 0);
            def.mWaterPrefab = Piece<GamePiece>("Water", PieceType.Water, 0);
            for (int i = 5; i >= 0; i--)
            {
                GamePiece_Plant plant = Piece<GamePiece_Plant>("Plant" + (i + 1), PieceType.Plant1 + i, 10 * (int)Mathf.Pow(3, i));
                plant.bCanBeSelected = true;
                plant.myFruit = Child("Fruit", plant.gameObject);
                plant.nextPlantLevelPrefab = i < 5 ? def.mPlantPrefabs[i + 1] : null;
                ItemDef(plant);
                def.mPlantPrefabs[i] = plant;
            }
            def.mMonolithPrefab2 = Monolith("Monolith2", 2, null);
            def.mMonolithPrefab = Monolith("Monolith", 1, def.mMonolithPrefab2.pieceDefinition);
            def.mRabbitPrefab = Piece<Rabbit>("Rabbit", PieceType.Griefer, 0);
            def.mRabbitHolePrefab = Piece<GamePiece>("RabbitHole", PieceType.RabbitHole, 0);
            def.mArmadilloPrefab = Piece<GamePiece_Armadillo>("Armadillo", PieceType.Griefer, 0);
            GamePieceDefinition seed = def.mPlantPrefabs[0].pieceDefinition;
            def.gameStartPieces = new[]
            {
                new BoardStartPiece { piecePrefab = def.mPlantPrefabs[0], spawnCount = 3 },
                new BoardStartPiece { piecePrefab = def.mGrassPrefab, spawnCount = 2 },
            };
            def.dailyRewardPieces = new BoardStartPiece[0];
            def.rewardPossibilities = new[]
            {
                new RewardPossibility { type = RewardType.ExtraTurns_3, frequencyWeight = 1 },
                new RewardPossibility { type = RewardType.ExtraTurns_5, frequencyWeight = 1 },
                new RewardPossibility { type = RewardType.InventoryItem, itemDefinition = seed, frequencyWeight = 2 },
            };
            def.pointsPerGem = 25;
            def.turnsPerGame = 10;
            def.rabbitStartRound = 4;
            def.rabbitChanceStart = 0.1f;
            def.rabbitChanceIncrease = 0.1f;
            def.rabbitChanceMax = 0.5f;
            def.rabbitPostSpawnResetChance = 0.05f;
            def.armadilloStartRound = 6;
            def.armadilloChanceStart = 0.05f;
            def.armadilloChanceIncrease = 0.05f;
            def.armadilloChanceMax = 0.3f;
            def.armadilloPostSpawnResetChance = 0f;
            game.defaultGameDef = def;

            GameObject pickup = new GameObject("Pickup");
            pickup.AddComponent<BoxCollider>();
            game.pickupPrefab = pickup.AddComponent<GamePiece_Pickup>();
            game.pickupPrefab.mType = PieceType.Unspecified;
            game.pickupPrefab.bCanBeSelected = true;
            game.pickupPrefab.previewRoot = Child("Preview", pickup).transform;
            // a rolling stone, selected and then touched onto a neighbouring plant, rolls over it
            GamePiece stone = Piece<GamePiece>("RollingStone", PieceType.RollingStone, 0);
            stone.bCanBeSelected = true;
            game.mDebugCheatItems = new[] { seed, def.mPlantPrefabs[1].pieceDefinition, def.mMonolithPrefab.pieceDefinition, ItemDef(stone), def.mMonolithPrefab2.pieceDefinition };
        }

        static T Piece<T>(string name, PieceType type, int points) where T : GamePiece
        {
            GameObject go = new GameObject(name);
            go.AddComponent<BoxCollider>().size = new Vector3(1.4f, 0.3f, 1.4f);
            T piece = go.AddComponent<T>();
            piece.mType = type;
            piece.pointValue = points;
            return piece;
        }

        // The inventory item of a piece, placed onto bare ground.
        static GamePieceDefinition ItemDef(GamePiece prefab)
        {
            GamePieceDefinition def = ScriptableObject.CreateInstance<GamePieceDefinition>();
            def.name = prefab.name;
            def.displayName = prefab.name;
            def.description = prefab.name;
            def.spawnPrefab = prefab;
            def.uiOverridePrefab = new GameObject(prefab.name + "Icon");
            def.inventoryPlacementPieceTypes = new List<PieceType> { PieceType.Empty };
            prefab.pieceDefinition = def;
            return def;
        }

        static GamePiece_Monolith Monolith(string name, int level, GamePieceDefinition combined)
        {
            GamePiece_Monolith mono = Piece<GamePiece_Monolith>(name, PieceType.Monolith, level * 100);
            mono.mLevel = level;
            mono.activationObjectRoot = Inactive("Active", mono.gameObject).transform;
            mono.connectionPoints = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                mono.connectionPoints[i] = Child("Connection" + i, mono.gameObject).transform;
            }
            GameObject beam = new GameObject("Beam");
            beam.AddComponent<LineRenderer>();
            mono.beamPrefab = beam;
            ItemDef(mono);
            mono.pieceDefinition.eventActions = new[]
            {
                // its spawn action list marks the spawn complete, which lets a pending activation run
                new GameplayEventActionLink { type = GameplayEventType.Spawned, AOL = Aol("Spawned",
                    SaveKey("spawnComplete", 1, ActionObjectCondition.VariableType.ObjectVar),
                    Act<AO_SendMessage>(a => { a.functionName = "OnSpawnFinished"; a.targetParameterName = ""; })) },
                // combined into the next level, each member leaves the board
                new GameplayEventActionLink { type = GameplayEventType.CombineMonoliths, AOL = Aol("Combined", Act<AO_DestroyObject>(a => a.targetParameterName = "")) },
            };
            mono.combinedPrefab = combined ?? mono.pieceDefinition;
            return mono;
        }

        static partial void World1_Board()
        {
            GameDefinition def = GardenGame.Instance().defaultGameDef;
            float radius = GridUtilities.GRID_RADIUS;
            HexGrid world = new GameObject("WorldGrid").AddComponent<HexGrid>();
            GridCoordAxial center = GridUtilities.PositionToAxial(new Vector3(0, 0, -45), radius);
            Vector3 boardPos = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(center), radius);
            boardPos.y = -8;

            GameObject go = Inactive("GameBoard", null);
            go.transform.position = boardPos;
            PointOfInterest_GameBoard board = go.AddComponent<PointOfInterest_GameBoard>();
            board.worldGrid = world;
            board.gameDefFile = def;
            board.gamePieces = new List<GamePiece>();
            List<GridCoordAxial> cells = new List<GridCoordAxial> { center };
            for (int r = 1; r <= 2; r++)
            {
                GridUtilities.GetRingLocations(center, r, cells);
            }
            foreach (GridCoordAxial cell in cells)
            {
                GamePiece tile = Child("BoardTile", world.gameObject).AddComponent<GamePiece>();
                tile.mType = PieceType.InactiveGameBoard;
                tile.gridLocation = cell;
                Vector3 p = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(cell), radius);
                tile.transform.position = new Vector3(p.x, boardPos.y, p.z);
                board.gamePieces.Add(tile);
            }
            board.playButton = Child("PlayButton", go);
            Btn("BTN_PlayBoard", board.playButton, board.OnPressPlay);

            GameObject bubble = EngineLoop.BuildAsset(() =>
            {
                GameObject b = new GameObject("ThoughtBubble");
                ThoughtBubble tb = b.AddComponent<ThoughtBubble>();
                tb.mainChild = Child("Main", b).transform;
                tb.bubbleChildren = new Transform[0];
                tb.textRenderer = Child("Text", b).AddComponent<TextMesh>();
                tb.textRenderer.gameObject.AddComponent<MeshRenderer>();
                tb.textureRenderer = Child("Texture", b);
                return b;
            });
            board.gameGuideCreature = Child("GuideCreature", go).AddComponent<GuideCreature>();
            board.gameGuideCreature.thoughtBubblePrefab = bubble;
            go.SetActive(true);

            // the board's node looks down at it from 16 units, and the home node leads there
            GameObject nodeGo = new GameObject("NavNode_Board");
            nodeGo.transform.rotation = Quaternion.Euler(35, 0, 0);
            nodeGo.transform.position = boardPos - nodeGo.transform.rotation * new Vector3(0, 0, 16);
            NavNode node = nodeGo.AddComponent<NavNode>();
            node.unlocked = true;
            node.pointOfInterest = board;
            GameObject homeGo = GameObject.Find("NavNode_Home");
            if (homeGo)
            {
                GameObject highlight = EngineLoop.BuildAsset(() => new GameObject("ArrowHighlight"));
                Material arrowMat = new Material((Shader)null);
                arrowMat.SetColor("_EmissionColor", Color.white);
                Connect(homeGo.GetComponent<NavNode>(), node, new Vector3(0, -1, 4), arrowMat, highlight);
                Connect(node, homeGo.GetComponent<NavNode>(), new Vector3(-4, 2, 4), arrowMat, highlight);
            }

            if (!Object.FindObjectOfType<WorldInteraction>())
            {
                new GameObject("WorldInteraction").AddComponent<WorldInteraction>();
            }
        }

        static partial void MenuScene_Board(UIManager manager, GameObject ui)
        {
            UIScreen_Playing playing = manager.screen_playing;
            GameObject pg = playing.gameObject;
            playing.turnCounterRoot = Child("Turns", pg);
            playing.turnCounter = Label("TurnCounter", playing.turnCounterRoot);
            playing.turnCounter.gameObject.AddComponent<UI_TurnCounterDisplay>();
            playing.scoreParent = Child("Score", pg);
            playing.scoreCounter = Label("ScoreCounter", playing.scoreParent);
            playing.addCounterTemplate = Label("AddCounter", playing.scoreParent).gameObject;
            playing.addCounterTemplate.SetActive(false);
            playing.highscoreRoot = Child("HighScore", pg);
            playing.highscoreCounter = Label("HighScoreCounter", playing.highscoreRoot);
            playing.highscoreCounter.text = "High Score: {[HIGHSCORE]}";
            playing.highscoreCounter.gameObject.AddComponent<LocalizationParamsManager>();
            playing.newHighScore = Label("NewHighScore", playing.highscoreRoot);
            playing.gameplayHUD = Child("HUD", pg);
            playing.inventoryPanel = Child("InventoryPanel", pg);
            playing.DebugPanel = Inactive("DebugPanel", pg);
            playing.inventoryUI = InventoryBar<UI_InventoryDisplay>("RoundInventory", playing.inventoryPanel, new Vector3(300, 80, 0));
            playing.growBtn = Btn("BTN_Grow", pg, playing.DoGrow);
            playing.growBtn.AddComponent<Animator>();
            playing.growButtonBG = new[] { Child("GrowBG", playing.growBtn).AddComponent<Image>() };
            Btn("BTN_Leaderboard", pg, playing.OnBTN_Leaderboard);
            Btn("BTN_Back", pg, playing.OnBTN_Back);

            UIScreen_PowerupInventory powerups = manager.screen_Powerups;
            GameObject wg = powerups.gameObject;
            wg.AddComponent<Animator>();
            powerups.inventoryUI = InventoryBar<UI_InventoryDisplay_PowerupSelect>("PowerupInventory", wg, new Vector3(300, 400, 0));
            powerups.inventoryUI.dragTargetInventory = playing.inventoryUI;
            powerups.inventoryUI.draggedDescription = Label("Description", wg);
            powerups.inventoryUI.draggedDescription.gameObject.SetActive(false);
            powerups.defaultSelection = Btn("BTN_PowerupPlay", wg, powerups.OnPlay).GetComponent<Button>();

            UIScreen_GameOver over = manager.screen_GameOver;
            GameObject og = over.gameObject;
            over.finalScore = Label("FinalScore", og);
            over.energyMeter = Child("EnergyMeter", og).AddComponent<Image>();
            over.gemCountLabel = Label("GemCount", og);
            over.scrollRect = Child("Scroll", og).AddComponent<ScrollRect>();
            over.itemListRoot = Child("ItemList", over.scrollRect.gameObject).AddComponent<RectTransform>();
            over.pointParticles = Child("Particles", og).AddComponent<ParticleSystem>();
            over.OkButton = Btn("BTN_GameOverOK", og, playing.OnBTN_Back);
            over.itemUIPrefab = EngineLoop.BuildAsset(() =>
            {
                GameObject row = new GameObject("GameOverItem");
                row.AddComponent<RectTransform>();
                GameOverItemPreview preview = row.AddComponent<GameOverItemPreview>();
                preview.previewImage = Child("Icon", row).AddComponent<RawImage>();
                preview.scoreTotalLabel = Label("ScoreTotal", row);
                preview.countTotalLabel = Label("CountTotal", row);
                preview.pointParticles = Child("Particles", row).AddComponent<ParticleSystem>();
                return preview;
            });

            UIScreen_GameplayModes modes = manager.screen_gamePlayModes;
            GameObject mg = modes.gameObject;
            modes.scoreCounter = modes.scoreCounter ?? Label("ModesScore", mg);
            modes.highscoreRoot = modes.highscoreRoot ?? Child("ModesHighScore", mg);
            modes.highScoreText = modes.highScoreText ?? Label("ModesHighScoreText", modes.highscoreRoot);
            modes.highScoreText.text = "High Score: {[HIGHSCORE]}";
            if (!modes.highScoreText.GetComponent<LocalizationParamsManager>())
            {
                modes.highScoreText.gameObject.AddComponent<LocalizationParamsManager>();
            }
            modes.newHighScore = modes.newHighScore ?? Label("ModesNewHighScore", modes.highscoreRoot);
            modes.leaderboardButton = modes.leaderboardButton ?? Btn("BTN_ModesLeaderboard", mg, playing.OnBTN_Leaderboard);
            modes.stopRecordingButton = modes.stopRecordingButton ?? Btn("BTN_StopRecording", mg, modes.OnBTN_StopRecording);

            UIScreen_Leaderboard board = manager.screen_Leaderboard;
            if (board.mNames == null || board.mNames.Count == 0)
            {
                GameObject bg = board.gameObject;
                board.mRanks = new List<Text>();
                board.mNames = new List<Text>();
                board.mScores = new List<Text>();
                for (int i = 0; i < 5; i++)
                {
                    GameObject row = Child("Row" + i, bg);
                    board.mRanks.Add(Label("Rank", row));
                    board.mNames.Add(Label("Name", row));
                    board.mScores.Add(Label("Score", row));
                }
                board.mUp = Btn("BTN_PageUp", bg, board.Btn_PageUp);
                board.mDown = Btn("BTN_PageDown", bg, board.Btn_PageDown);
                Btn("BTN_CloseLeaderboard", bg, () => bg.SetActive(false));
            }
        }

        // An inventory bar at a screen position, with its slot and item templates.
        static T InventoryBar<T>(string name, GameObject parent, Vector3 position) where T : UI_InventoryDisplay
        {
            GameObject go = Child(name, parent);
            go.AddComponent<RectTransform>();
            go.transform.position = position;
            T bar = go.AddComponent<T>();
            GameObject slot = Inactive("Slot", parent);
            slot.AddComponent<Image>();
            bar.slotPrefab = slot.AddComponent<UI_InventoryItemSlot>();
            bar.slotPrefab.countLabel = Label("Count", slot);
            bar.slotPrefab.highlightItem = Inactive("Highlight", slot);
            GameObject item = Inactive("Item", parent);
            item.AddComponent<Image>();
            item.AddComponent<Button>();
            bar.itemPrefab = item.AddComponent<UI_InventoryItemDisplay>();
            bar.itemPrefab.itemSpawnRoot = Child("Preview", item).transform;
            item.AddComponent<ItemPress>();
            return bar;
        }
    }
}
