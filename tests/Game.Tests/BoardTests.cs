using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BoardTests
    {
        static readonly Vector3 RoundBar = new Vector3(300, 80, 0);
        static readonly Vector3 PowerupBar = new Vector3(300, 400, 0);

        // Goes to the board's node and presses its play button: the round waits in the powerup screen.
        static BoardHandler StartRound(bool debugBuild = false)
        {
            Fresh.Enter(Fresh.PastTutorial(), debugBuild);
            return Fresh.StartRound();
        }

        static BoardHandler Playing(bool debugBuild = false)
        {
            Fresh.Enter(Fresh.PastTutorial(), debugBuild);
            return Fresh.PlayRound();
        }

        static List<T> Pieces<T>(BoardHandler board) where T : GamePiece
        {
            List<T> found = new List<T>();
            board.grid.IterateGridGamePieces(HexGrid.PieceFilter.EVERYTHING, p => { if (p is T) found.Add((T)p); });
            return found;
        }

        [Fact]
        public void StartLaysOutTheBoardAndThePowerupChosenJoinsTheRound()
        {
            BoardHandler board = StartRound(debugBuild: true);
            GameDefinition def = board.gameDef;
            GamePieceDefinition seed = def.mPlantPrefabs[0].pieceDefinition;
            Assert.Equal(GameState.PregamePowerupSelect, GardenGame.Instance().mGameState);
            Assert.Equal(19, board.grid.gridLookup.Count);
            Assert.Equal(3, board.GetItemCount(seed));
            Assert.Equal(10, board.GetTurnsLeft());
            Inventory powerups = GardenGame.Instance().powerupInventory;
            Fresh.Cheat(0);
            Fresh.Cheat(0);

            Fresh.Drag(PowerupBar, RoundBar);
            Assert.Equal(1, board.inventory.GetItemCount(0));
            Assert.Equal(2, powerups.GetItemCount(0));
            Assert.True(Host.Program.Click("BTN_PowerupPlay"));
            EngineLoop.RunFrames(70);

            Assert.Equal(GameState.Playing, GardenGame.Instance().mGameState);
            Assert.Equal(1, powerups.GetItemCount(0));
            Assert.False(UIManager.Instance().screen_Powerups.gameObject.activeSelf);
            Assert.True(UIManager.Instance().screen_playing.gameObject.activeSelf);
            Assert.Equal("1", UIManager.Instance().screen_playing.inventoryUI.GetComponentInChildren<UI_InventoryItemSlot>().countLabel.text);
            Fresh.NoExceptions();
        }

        [Fact]
        public void PlacingAndGrowingKeepTurnsScoreAndCounts()
        {
            BoardHandler board = Playing(debugBuild: true);
            GamePieceDefinition seed = board.gameDef.mPlantPrefabs[0].pieceDefinition;
            Fresh.Cheat(0);
            GamePiece target = board.GetAllEmptyPieces().First(p => Fresh.ScreenOf(p) != null);

            Fresh.Drag(RoundBar, Fresh.ScreenOf(target).Value);
            EngineLoop.RunFrames(5);
            Assert.Equal(4, board.GetItemCount(seed));
            Assert.Equal(9, board.GetTurnsLeft());
            Assert.Equal(0, board.inventory.GetItemCount(0));
            Assert.Equal("40", UIManager.Instance().screen_playing.scoreCounter.text);

            // a ripe plant sows onto a free neighbour; growing ripens both
            GamePiece_Plant plant = Pieces<GamePiece_Plant>(board).First(p => Fresh.ScreenOf(p) != null && Neighbour(board, p) != null);
            GamePiece free = Neighbour(board, plant);
            Fresh.ClickAt(Fresh.ScreenOf(plant).Value, 2);
            Fresh.ClickAt(Fresh.ScreenOf(free).Value, 2);
            EngineLoop.RunFrames(5);
            Assert.Equal(8, board.GetTurnsLeft());
            Assert.Equal(5, board.GetItemCount(seed));
            Assert.True(board.HasAnyUngrownPlants());
            Assert.True(Host.Program.Click("BTN_Grow"));
            EngineLoop.RunFrames(60);
            Assert.False(board.HasAnyUngrownPlants());
            Assert.Equal(8, board.GetTurnsLeft());
            Assert.False(board.ProcessingPatterns());
            Assert.True(Host.Program.Click("BTN_Leaderboard"));
            Assert.True(UIManager.Instance().screen_Leaderboard.gameObject.activeSelf);
            Fresh.NoExceptions();
        }

        // Takes the round's turns but the last by actions, then the last by a plant sowing a seed: 40 points.
        static void PlayOut(BoardHandler board)
        {
            for (int i = board.GetTurnsLeft(); i > 1; i--)
            {
                WorldInteraction.Instance().QueuePlayerDidAction();
                EngineLoop.RunFrames(3);
            }
            GamePiece_Plant plant = Pieces<GamePiece_Plant>(board).First(p => Fresh.ScreenOf(p) != null && Neighbour(board, p) != null);
            Fresh.ClickAt(Fresh.ScreenOf(plant).Value, 2);
            Fresh.ClickAt(Fresh.ScreenOf(Neighbour(board, plant)).Value, 2);
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.GameOver, 60));
        }

        [Fact]
        public void TheLastTurnEndsTheRoundTalliesAndSubmitsTheScore()
        {
            BoardHandler board = Playing();
            GameDefinition def = board.gameDef;
            PlayOut(board);

            UIScreen_GameOver over = UIManager.Instance().screen_GameOver;
            Assert.True(over.gameObject.activeSelf);
            EngineLoop.RunFrames(600);
            Assert.Equal("40", over.finalScore.text);
            Assert.Equal("1", over.gemCountLabel.text);     // a gem for each whole pointsPerGem (25), the rest kept as energy
            Assert.Equal(0.6f, GardenGame.Instance().metaInventory.redEnergy, 3);
            Assert.True(GardenGame.Instance().metaInventory.HasAtLeastOne(def.rewardItem));
            Assert.Equal(40, SaveGame.GetInt(BoardHandler.HIGH_SCORE_KEY, 0));
            Assert.True(UIManager.Instance().screen_playing.newHighScore.enabled);
            List<Hashtable> rows = null;
            Platform.Get().DownloadScores(1, 10, LeaderboardFilter.World, r => rows = r, m => { });
            Assert.True(EngineLoop.RunUntil(() => rows != null, 60));
            Assert.Equal("40", rows.Single()["score"]);

            Assert.True(Host.Program.Click("BTN_GameOverOK"));
            EngineLoop.RunFrames(3);
            Assert.Equal(GameState.Meta, GardenGame.Instance().mGameState);
            Assert.False(BoardHandler.Instance());
            Assert.True(GameObject.Find("GameBoard").GetComponent<PointOfInterest_GameBoard>().gamePieces.All(p => p.gameObject.activeSelf));

            // a second round that only equals it shows the high score, once the board's end-of-round overlays are closed
            Fresh.CloseRoundEndOverlays();
            Assert.True(Host.Program.Click("BTN_PlayBoard"));
            EngineLoop.RunFrames(150);
            Assert.True(Host.Program.Click("BTN_PowerupPlay"));
            EngineLoop.RunFrames(5);
            PlayOut(BoardHandler.Instance());
            UnityEngine.UI.Text high = UIManager.Instance().screen_playing.highscoreCounter;
            Assert.True(high.enabled);
            Assert.Equal("High Score: 40", high.text);
            Fresh.NoExceptions();
        }

        [Fact]
        public void LeaderboardButtonShowsThePlatformsRows()
        {
            Fresh.Launch();
            bool sent = false;
            GardenGame.Instance().StartCoroutine(Platform.Get().SubmitScore(1234, () => sent = true, r => { }, m => { }));
            Assert.True(EngineLoop.RunUntil(() => sent, 60));

            Assert.True(Host.Program.Click("BTN_Leaderboard"));
            EngineLoop.RunFrames(10);
            UIScreen_Leaderboard board = UIManager.Instance().screen_Leaderboard;
            Assert.Equal("#1", board.mRanks[0].text);
            Assert.Equal("1,234", board.mScores[0].text);
            Assert.Equal(string.Empty, board.mScores[1].text);
            Assert.False(board.mUp.activeSelf);
            Assert.False(board.mDown.activeSelf);
            Assert.True(Host.Program.Click("BTN_CloseLeaderboard"));
            Assert.False(board.gameObject.activeSelf);
            Fresh.NoExceptions();
        }

        [Fact]
        public void DebugCheatsFillTheRightInventoryAndDebugButtonsActOnTheBoard()
        {
            BoardHandler board = StartRound(debugBuild: true);
            GameDefinition def = board.gameDef;
            Fresh.Cheat(1);
            Assert.True(GardenGame.Instance().powerupInventory.HasAtLeastOne(def.mPlantPrefabs[1].pieceDefinition));
            Assert.True(Host.Program.Click("BTN_PowerupPlay"));
            EngineLoop.RunFrames(5);
            Fresh.Cheat(0);
            Assert.Equal(1, board.inventory.GetItemCount(0));

            Host.Program.Execute("LeftAlt+D");
            EngineLoop.RunFrames(2);
            Fresh.ClickGui("Spawn a rabbit");
            Fresh.ClickGui("Spawn a Armadillo");
            Fresh.ClickGui("Spawn a monolith");
            Assert.Single(Pieces<GamePiece>(board), p => p.mType == PieceType.RabbitHole);
            Assert.Single(Pieces<GamePiece_Armadillo>(board));
            Assert.Single(Pieces<GamePiece_Monolith>(board));
            while (!Pieces<GamePiece_Pickup>(board).Any())     // extra turns or a seed to pick up, by their weights
            {
                Fresh.ClickGui("Random Reward");
            }
            Fresh.ClickGui("Debug Item 3");
            Fresh.ClickGui("Debug Item 4");
            Assert.True(board.inventory.HasAtLeastOne(GardenGame.Instance().mDebugCheatItems[3]));
            Assert.True(board.inventory.HasAtLeastOne(def.mMonolithPrefab2.pieceDefinition));

            board.EndTurn();    // the hole lets out its rabbit
            EngineLoop.RunFrames(60);
            Assert.DoesNotContain(Pieces<GamePiece>(board), p => p.mType == PieceType.RabbitHole);
            Assert.Single(Pieces<Rabbit>(board));
            Fresh.ClickAt(Fresh.ScreenOf(Pieces<GamePiece_Pickup>(board).Single()).Value, 2);
            Assert.Equal(2, board.inventory.GetItemCount(0));
            Fresh.NoExceptions();
        }

        [Fact]
        public void ThreeMonolithsPlacedAndActivatedInALoopCombineAtTheEndOfTheTurn()
        {
            BoardHandler board = Playing(debugBuild: true);
            GameDefinition def = board.gameDef;
            GamePiece[] cells = board.GetAllEmptyPieces().Select(p => new[] { p, At(board, p, 1, 0), At(board, p, 0, 1) })
                .First(t => t.All(p => p && p.mType == PieceType.Empty && Fresh.ScreenOf(p) != null));
            foreach (GamePiece cell in cells)
            {
                Fresh.Cheat(2);
                Assert.Equal(1, board.inventory.GetItemCount(0));
                Fresh.Drag(RoundBar, Fresh.ScreenOf(cell).Value);
                EngineLoop.RunFrames(60);
                GamePiece mono = cell.StackedGamePiece();
                Assert.Equal(PieceType.Monolith, mono.mType);
                Host.Program.Execute("mouse " + Fresh.ScreenOf(mono).Value.x + " " + Fresh.ScreenOf(mono).Value.y);
                EngineLoop.RunFrames(2);
                Host.Program.Execute("A");
                EngineLoop.RunFrames(90);
            }
            Assert.Equal(3, board.grid.mBeams.Count);

            GamePiece_Plant plant = Pieces<GamePiece_Plant>(board).First(p => Fresh.ScreenOf(p) != null && Neighbour(board, p) != null);
            Fresh.ClickAt(Fresh.ScreenOf(plant).Value, 2);      // a plant sown, to grow
            Fresh.ClickAt(Fresh.ScreenOf(Neighbour(board, plant)).Value, 2);
            UnityEngine.UI.Text score = UIManager.Instance().screen_playing.scoreCounter;
            int before = int.Parse(score.text);
            Host.Program.Execute("click BTN_Grow");
            EngineLoop.RunFrames(150);
            GamePiece_Monolith combined = Pieces<GamePiece_Monolith>(board).Single();    // the members have left the board
            Assert.Equal(2, combined.mLevel);
            Assert.Equal(450, combined.pointValue);
            Assert.Equal((before - 300 + 450).ToString(), score.text);
            Assert.Equal(1, board.GetItemCount(def.mMonolithPrefab2.pieceDefinition));
            Assert.Equal(0, board.GetItemCount(def.mMonolithPrefab.pieceDefinition));
            Assert.Equal(0, board.monolithsCombining);
            Assert.Equal(0, board.numMonolithActions);
            Assert.False(board.ProcessingPatterns());
            Fresh.NoExceptions();
        }

        [Fact]
        public void AMonolithLoopAroundAHoleInTheBoardCombines()
        {
            BoardHandler board = Playing();
            ICollection<GridCoordAxial> cells = board.grid.gridLookup.Keys;
            GridCoordAxial middle = new GridCoordAxial((int)cells.Average(c => c.q), (int)cells.Average(c => c.r));
            foreach (int[] d in new[] { new[] { -1, -1 }, new[] { 2, -1 }, new[] { -1, 2 } })    // a triangle of side 3 with the middle inside
            {
                GridCoordAxial at = new GridCoordAxial(middle.q + d[0], middle.r + d[1]);
                ((GamePiece_Monolith)board.grid.SpawnGamePiece(at, board.gameDef.mMonolithPrefab, true)).DoActivate();
                EngineLoop.RunFrames(90);
            }
            Assert.Equal(3, board.grid.mBeams.Count);
            board.grid.gridLookup.Remove(middle);    // a hole
            board.EndTurn();
            EngineLoop.RunFrames(150);
            Assert.Equal(2, Pieces<GamePiece_Monolith>(board).Single().mLevel);
            Assert.Equal(0, board.monolithsCombining);
            Fresh.NoExceptions();
        }

        [Fact]
        public void ARollingStonePlacedBesideAPlantRollsOverIt()
        {
            BoardHandler board = Playing(debugBuild: true);
            GamePiece_Plant plant = Pieces<GamePiece_Plant>(board).First(p => Fresh.ScreenOf(p) != null && Neighbour(board, p) != null);
            GridCoordAxial at = plant.gridLocation;
            Fresh.Cheat(3);
            Fresh.Drag(RoundBar, Fresh.ScreenOf(Neighbour(board, plant)).Value);
            GamePiece stone = Pieces<GamePiece>(board).Single(p => p.mType == PieceType.RollingStone);
            Fresh.ClickAt(Fresh.ScreenOf(stone).Value, 2);
            Fresh.ClickAt(Fresh.ScreenOf(plant).Value, 60);
            Assert.False(plant);
            Assert.Equal(at, stone.gridLocation);
            Assert.Equal(8, board.GetTurnsLeft());
            Fresh.NoExceptions();
        }

        [Fact]
        public void PiecesStackAndSpawnOnTheBoardWhereTheGridFindsThem()
        {
            BoardHandler board = Playing();
            GamePiece[] tiles = board.GetAllEmptyPieces().ToArray();

            // a piece with a stack socket holds what is stacked on it, set in place or not, in that socket
            GamePiece socketed = tiles[0];
            socketed.stackedObjectSocket = new GameObject("Socket").transform;
            socketed.stackedObjectSocket.SetParent(socketed.transform);
            GamePiece onTop = new GameObject("OnTop").AddComponent<GamePiece>();
            socketed.SetStackedGamePiece(onTop.gameObject);
            Assert.Equal(onTop, socketed.StackedGamePiece());
            Assert.Equal(onTop.gameObject, board.grid.GetObjectAt(socketed.gridLocation, true));

            // endless seeds spawned on a test piece take all of its children
            GamePiece test = new GameObject("Test").AddComponent<GamePiece>();    // a new piece's type is Test
            GamePiece a = new GameObject("A").AddComponent<GamePiece>(), b = new GameObject("B").AddComponent<GamePiece>();
            a.mType = PieceType.Rock;
            test.SetStackedGamePiece(a.gameObject);
            b.transform.SetParent(test.transform);
            GamePiece_EndlessSeeds seeds = new GameObject("Seeds").AddComponent<GamePiece_EndlessSeeds>();
            seeds.transform.SetParent(a.transform);
            seeds.PostSpawnInit(board.grid);
            Assert.Equal(new[] { seeds.transform }, test.transform.Cast<Transform>());
            Assert.Equal(new[] { a.transform, b.transform }, seeds.transform.Cast<Transform>());

            // a mover spawned at the board's edge moves to its empty neighbours
            GamePiece edge = tiles.First(t => Neighbour(board, t) != null && Enumerable.Range(0, 6).Any(i => !board.grid.GetGamePieceAt(GridUtilities.ConvertCubeToAxial(GridUtilities.CubeNeighbor(GridUtilities.ConvertAxialToCube(t.gridLocation), i)))));
            GamePiece_PieceMover mover = new GameObject("Mover").AddComponent<GamePiece_PieceMover>();
            mover.gridLocation = edge.gridLocation;
            mover.OnGameplayEvent(GameplayEventType.Spawned, board.grid);
            Assert.True(mover.CanInteractWith(Neighbour(board, edge)));
            Fresh.NoExceptions();
        }

        [Fact]
        public void DraggingAnAreaItemOverATargetKeepsItHoveredAndLightsItsRing()
        {
            BoardHandler board = Playing(debugBuild: true);
            Fresh.Cheat(0);
            UI_InventoryItemDisplay item = UIManager.Instance().screen_playing.inventoryUI.GetComponentInChildren<UI_InventoryItemDisplay>();
            item.itemDefinition = Object.Instantiate(item.itemDefinition);
            item.itemDefinition.areaOfEffectRadius = 1;
            GamePiece target = board.GetAllEmptyPieces().First(p => Neighbour(board, p) != null);
            item.SetHoveredDragDestination(target, target.transform);
            Assert.Equal(HighlightState.InventoryDragHover, target.CurrentState);
            Assert.Equal(HighlightState.ValidTarget, Neighbour(board, target).CurrentState);
            Fresh.NoExceptions();
        }

        static GamePiece At(BoardHandler board, GamePiece from, int dq, int dr)
        {
            return board.grid.GetGamePieceAt(new GridCoordAxial(from.gridLocation.q + dq, from.gridLocation.r + dr));
        }

        static GamePiece Neighbour(BoardHandler board, GamePiece piece)
        {
            GamePiece[] around = new GamePiece[6];
            board.grid.GetAdjacentPieces(piece.gridLocation, around);
            return around.FirstOrDefault(p => p && p.mType == PieceType.Empty && Fresh.ScreenOf(p) != null);
        }
    }
}
