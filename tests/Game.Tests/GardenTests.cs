using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GardenTests
    {
        static readonly int Today = System.DateTime.Now.DayOfYear + System.DateTime.Now.Year * 366;

        static T Find<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        [Fact]
        public void TouchedPatternTableIsCompletedByAMatchInARound()
        {
            Fresh.Enter(Fresh.PastTutorial());
            GamePiece_MetaPatternTable table = Find<GamePiece_MetaPatternTable>("PatternTable");
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(table.gameObject.transform.position), 3);
            Assert.True(table.activatedChild.gameObject.activeSelf);
            UIWidget_MetaPatternPreview preview = Object.FindObjectOfType<UIWidget_MetaPatternPreview>();
            Assert.Equal(table.desiredPattern, preview.myPattern);
            Assert.Equal(3, preview.patternPreviewRoot.transform.childCount);

            BoardHandler board = Fresh.PlayRound();
            EngineLoop.RunFrames(120);
            GamePiece[] around = new GamePiece[6];
            System.Func<GamePiece, bool> free = p => p && p.mType == PieceType.Empty && Fresh.ScreenOf(p) != null;
            int side = -1;
            GamePiece plant = Object.FindObjectsOfType<GamePiece_Plant>().First(p =>
            {
                board.grid.GetAdjacentPieces(p.gridLocation, around);
                side = Enumerable.Range(0, 6).FirstOrDefault(i => free(around[i]) && free(around[(i + 1) % 6]), -1);
                return p.myGrid == board.grid && Fresh.ScreenOf(p) != null && side >= 0;
            });
            foreach (GamePiece cell in new[] { around[side], around[(side + 1) % 6] })    // the plant sows onto two neighbours, a grow after each
            {
                Fresh.ClickAt(Fresh.ScreenOf(plant).Value, 2);
                Fresh.ClickAt(Fresh.ScreenOf(cell).Value, 2);
                Assert.True(Host.Program.Click("BTN_Grow"));
                EngineLoop.RunFrames(60);
            }
            Assert.True(table.CompletedChallenge());
            Assert.Equal(table.transform, MetaWorldCamera.Instance().GetActiveOverride().targetTransform);
            EngineLoop.RunFrames(120);
            Assert.Null(Object.FindObjectOfType<UIWidget_MetaPatternPreview>());
            Fresh.NoExceptions();
        }

        static GamePieceDefinition Item(string name)
        {
            return System.Array.Find(GardenGame.Instance().allMetaInventoryItemPossibilities, d => d.name == name);
        }

        // A touch on each blue gem lying in the world.
        static void PickUpBlueGems()
        {
            foreach (GameObject gem in Object.FindObjectsOfType<GamePiece_Plant_Meta>().Where(g => g.name == "BlueGem").Select(g => g.gameObject).ToList())
            {
                Fresh.ClickAt(Camera.main.WorldToScreenPoint(gem.transform.position), 150);    // the inventory shows it, then fades
            }
        }

        [Fact]
        public void GemsDroppedIntoPlantersUnlockAndStayAfterReload()
        {
            string data = Fresh.Enter(null, false, Fresh.GemsCheat);
            PickUpBlueGems();
            Inventory inventory = GardenGame.Instance().metaInventory;
            Assert.Equal(20, inventory.GetItemCount(0));
            Assert.Equal(2, inventory.GetItemCount(1));
            GamePiece_Planter planter = Find<GamePiece_Planter>("GemPlanter");
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("GemPlanterView").transform.position), 3);
            EngineLoop.RunFrames(90);
            Assert.True(UIManager.Instance().screen_metaInventory.gameObject.activeSelf);

            Fresh.DragTo(0, planter.childSlots[0].gameObject);
            Assert.Equal(PieceType.Meta_GemRed, planter.childPieces[0].mType);
            Assert.Equal("1,0", SaveGame.GetString("World1PlanterCollectionUnlockGemPlanterUnlock0gems"));
            Assert.Equal(19, inventory.GetItemCount(0));
            Fresh.DragTo(0, planter.childPieces[0].gameObject);     // no gem goes onto a gem
            Assert.Equal(19, inventory.GetItemCount(0));
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(planter.childPieces[0].gameObject.transform.position), 60);   // taken back out
            Assert.Null(planter.childPieces[0]);
            Assert.Equal(20, inventory.GetItemCount(0));

            Fresh.DragTo(0, planter.childSlots[0].gameObject);
            Fresh.DragTo(1, planter.childSlots[1].gameObject);
            EngineLoop.RunFrames(10);
            Assert.True(GameObject.Find("GemPlanterReward").activeSelf);
            Assert.True(planter.CompletedChallenge());
            Assert.True(Host.Program.Click("BTN_Transplant"));    // only reads the hovered piece
            EngineLoop.RunFrames(60);   // the save is written at most twice a second

            Fresh.Enter(data);
            planter = Find<GamePiece_Planter>("GemPlanter");
            Assert.True(GameObject.Find("GemPlanterReward").activeSelf);
            Assert.Equal(PieceType.Meta_GemBlue, planter.childPieces[1].mType);
            Assert.True(planter.CompletedChallenge());
            Fresh.NoExceptions();
        }

        [Fact]
        public void ASeedWithoutAMeshRendererTakesTheSharedGlow()
        {
            Fresh.Launch();
            MeshRenderer seed = new GameObject("Seed").AddComponent<MeshRenderer>();
            seed.sharedMaterial = new Material(Shader.Find("Standard"));
            seed.gameObject.AddComponent<SeedGlow>();
            new GameObject("Bare").AddComponent<SeedGlow>();
            EngineLoop.RunFrames(2);
            Assert.Same(SeedGlow.sharedGlowMaterial, seed.sharedMaterial);
            Fresh.NoExceptions();
        }

        [Fact]
        public void DailyMosaicIsMadeForTodaySolvedByCheatAndReset()
        {
            Fresh.Enter(null, true);
            PCTriGridUnlock mosaic = Find<PCTriGridUnlock>("DailyMosaic");
            Assert.Equal(Today, SaveGame.GetInt("DailyMosaicLastGenerated", 0));
            Assert.Equal(3, mosaic.previewRoot.transform.childCount);
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("MosaicView").transform.position), 3);
            EngineLoop.RunFrames(90);
            Host.Program.Execute("S");
            EngineLoop.RunFrames(10);
            Assert.Equal(Today, SaveGame.GetInt("DailyMosaicLastUnlock", 0));
            Assert.True(GardenGame.Instance().dailyChallengeComplete);
            Assert.True(GameObject.Find("MosaicReward").activeSelf);

            Host.Program.Execute("LeftAlt+D");
            EngineLoop.RunFrames(2);
            Fresh.ClickGui("Reset Daily Challenge");
            Assert.False(GardenGame.Instance().dailyChallengeComplete);
            Assert.False(mosaic.targetAOLExecutor.IsUnlocked());
            Fresh.NoExceptions();
        }

        [Fact]
        public void DailyMosaicIsCompletedByGemsPlacedByHand()
        {
            List<string> errors = new List<string>();     // a gem taken out once logged a null highlighted handler
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += log;
            Fresh.Enter(null, false, Fresh.GemsCheat);
            PickUpBlueGems();
            GamePiece_Planter planter = Find<PCTriGridUnlock>("DailyMosaic").planters[0];
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("MosaicView").transform.position), 3);
            EngineLoop.RunFrames(90);
            for (int i = 0; i < planter.childSlots.Count; i++)
            {
                PieceType wanted = planter.desiredPieceTypes[i];
                if (wanted == PieceType.Meta_GemRed || wanted == PieceType.Meta_GemBlue)
                {
                    Fresh.DragTo(wanted == PieceType.Meta_GemRed ? 0 : 1, planter.childSlots[i].gameObject);
                    Assert.Equal(wanted, planter.childPieces[i].mType);
                    if (!planter.CompletedChallenge())     // a finished mosaic keeps its gems
                    {
                        Fresh.ClickAt(Camera.main.WorldToScreenPoint(planter.childPieces[i].transform.position), 60);   // taken back out
                        Assert.Null(planter.childPieces[i]);
                        Fresh.DragTo(wanted == PieceType.Meta_GemRed ? 0 : 1, planter.childSlots[i].gameObject);
                        EngineLoop.RunFrames(20);   // the item flies back to its slot before it can be dragged again
                    }
                }
            }
            EngineLoop.RunFrames(10);
            Application.logMessageReceived -= log;
            Assert.True(GardenGame.Instance().dailyChallengeComplete);
            Assert.True(GameObject.Find("MosaicReward").activeSelf);
            Assert.Empty(errors);
            Fresh.NoExceptions();
        }

        [Theory]
        [InlineData("1,2", PieceType.Meta_GemRed, PieceType.Meta_GemBlue)]
        [InlineData("0,3", PieceType.Empty, PieceType.Meta_GemYellow)]
        [InlineData("2", PieceType.Meta_GemBlue, PieceType.Empty)]
        public void SavedGemsAreReadBackIntoTheirSlots(string saved, PieceType first, PieceType second)
        {
            Fresh.Enter(null, false, () => SaveGame.SetString("World1PlanterCollectionUnlockGemPlanterUnlock0gems", saved));
            GamePiece[] gems = Find<GamePiece_Planter>("GemPlanter").childPieces;
            Assert.Equal(first, gems[0] ? gems[0].mType : PieceType.Empty);
            Assert.Equal(second, gems[1] ? gems[1].mType : PieceType.Empty);
            Fresh.NoExceptions();
        }

        // A red gem in the mosaic's middle slot, on a mosaic made and solved daysAgo.
        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void MosaicIsRemadeWhenTheDayChanges(int daysAgo, bool remade)
        {
            int day = Today - daysAgo;
            Fresh.Enter(null, false, () =>
            {
                SaveGame.SetInt("DailyMosaicLastGenerated", day);
                SaveGame.SetInt("DailyMosaicLastUnlock", day);
                SaveGame.SetString("World1PCTriGridUnlockDailyMosaic0gems", "1,0,0,0,0,0,0");
            });
            Assert.Equal(remade, Find<PCTriGridUnlock>("DailyMosaic").planters[0].childPieces[0] == null);
            Assert.Equal(remade ? 1 : 0, GardenGame.Instance().metaInventory.GetItemCount(0));
            Assert.Equal(!remade, GardenGame.Instance().dailyChallengeComplete);
            Assert.Equal(Today, SaveGame.GetInt("DailyMosaicLastGenerated", 0));
            Fresh.NoExceptions();
        }

        [Fact]
        public void GemsWonInARoundAreKeptAndShownOnTheMetaInventory()
        {
            string data = Fresh.Enter(Fresh.PastTutorial());
            Fresh.PlayRound();
            for (int i = 0; i < 10; i++)    // the round's moves
            {
                WorldInteraction.Instance().QueuePlayerDidAction();
                EngineLoop.RunFrames(3);
            }
            EngineLoop.RunFrames(600);
            GamePieceDefinition reward = GardenGame.Instance().defaultGameDef.rewardItem;
            int index = System.Array.IndexOf(GardenGame.Instance().allMetaInventoryItemPossibilities, reward);
            int won = GardenGame.Instance().metaInventory.GetItemCount(index);
            Assert.True(won > 0);
            Assert.True(Host.Program.Click("BTN_GameOverOK"));
            EngineLoop.RunFrames(60);

            Fresh.Enter(data);
            Assert.Equal(won, GardenGame.Instance().metaInventory.GetItemCount(index));
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("GemPlanterView").transform.position), 3);
            EngineLoop.RunFrames(90);
            Assert.Contains(Object.FindObjectsOfType<UI_InventoryItemDisplay>(), d => d.itemDefinition == GardenGame.Instance().defaultGameDef.rewardItem);
            Fresh.NoExceptions();
        }

        [Fact]
        public void BulbGrowsIntoAMetaPlantWhenARoundFinishes()
        {
            Fresh.Enter(Fresh.PastTutorial());
            GamePiece dirt = Find<GamePiece>("BulbDirt");
            Fresh.PlayRound();
            Assert.True(Host.Program.Click("BTN_Back"));
            EngineLoop.RunFrames(30);
            Assert.Null(GameObject.Find("Bulb"));
            GamePiece plant = dirt.StackedGamePiece();
            Assert.Equal(PieceType.Plant_Meta3, plant.mType);
            Fresh.CloseRoundEndOverlays();
            Fresh.Walk("NavNode_Board", "NavNode_Home");    // home by the arrow
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(plant.transform.position), 3);    // picked up
            Assert.True(plant == null);
            Assert.Equal(1, GardenGame.Instance().metaInventory.GetItemCount(4));
            Fresh.NoExceptions();
        }

        // A Plant1 at (0,0) and one more piece; the pattern asks for Plant1 at its origin and patternType one step along +q.
        [Theory]
        [InlineData(1, 0, PieceType.Plant2, PieceType.Plant2, false, 0)]       // found as drawn
        [InlineData(0, 1, PieceType.Plant2, PieceType.Plant2, false, 1)]       // found turned by 60 degrees
        [InlineData(1, 0, PieceType.Plant2, PieceType.Plant2, true, -1)]       // the cell is excluded
        [InlineData(1, 0, PieceType.Rock, PieceType.Plant2, false, -1)]        // wrong piece
        [InlineData(1, 0, PieceType.Rock, PieceType.Unspecified, false, 0)]    // wildcard cell takes any piece
        public void FindAPatternMatchRules(int q, int r, PieceType boardType, PieceType patternType, bool excluded, int rotation)
        {
            Fresh.Boot(Fresh.NewDataFolder(), false);
            HexGrid grid = new GameObject("Grid").AddComponent<HexGrid>();
            Piece(grid, 0, 0, PieceType.Plant1);
            Piece(grid, q, r, boardType);
            HexPattern pattern = ScriptableObject.CreateInstance<HexPattern>();
            pattern.cells = new[] { Cell(0, 0, PieceType.Plant1), Cell(1, 0, patternType) };
            List<GridCoordAxial> exclude = new List<GridCoordAxial>();
            if (excluded)
            {
                exclude.Add(new GridCoordAxial(q, r));
            }

            PatternInstance found;
            Assert.Equal(rotation >= 0, PatternUtilities.FindAPatternMatch(grid, pattern, PieceType.Unspecified, exclude, out found));
            if (rotation >= 0)
            {
                Assert.Equal(rotation, found.rotation);
                Assert.Equal(new[] { new GridCoordAxial(0, 0), new GridCoordAxial(q, r) }, found.locations);
            }
            Assert.Empty(Fresh.Exceptions);
        }

        static void Piece(HexGrid grid, int q, int r, PieceType type)
        {
            GamePiece piece = new GameObject(type.ToString()).AddComponent<GamePiece>();
            piece.mType = type;
            grid.AddObjectToGrid(piece.gameObject, new GridCoordAxial(q, r));
        }

        static HexPattern.Cell Cell(int q, int r, PieceType type)
        {
            return new HexPattern.Cell { offset = new GridCoordAxial(q, r), type = type };
        }
    }
}
