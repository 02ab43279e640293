using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DebugTests
    {
        static string Gui(string start)
        {
            return EngineLoop.GuiControls.Select(c => c.Key).FirstOrDefault(t => t.StartsWith(start));
        }

        [Fact]
        public void DebugScreenOpensOnAltDAndItsButtonsWork()
        {
            Fresh.Enter(null, true);
            Host.Program.Execute("LeftAlt+D");
            EngineLoop.RunFrames(2);
            Camera cam = Camera.main;
            Assert.NotNull(cam.GetComponent<DebugScreen>());

            Fresh.ClickGui("Toggle Water");
            Assert.Null(GameObject.Find("Meta1_WaterPiece1"));
            Fresh.ClickGui("Toggle Sun Light: True");
            Assert.Null(GameObject.Find("SunLight (1)"));
            Assert.NotNull(Gui("Toggle Sun Light: False"));
            Assert.NotNull(Gui("Toggle Bounce Light: True"));
            Fresh.ClickGui("Down");
            Assert.Equal(4, QualitySettings.GetQualityLevel());

            Fresh.ClickGui("Show FPS");
            EngineLoop.RunFrames(120);
            Assert.Matches("^6[01] FPS$", EngineLoop.GuiControls.Last().Key);

            Fresh.ClickGui("Exit");
            Assert.Null(cam.GetComponent<DebugScreen>());
            Assert.Empty(Fresh.Exceptions);
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void DebugScreenButtonOpensItOnlyInADebugBuild(bool debugBuild, bool inWorld)
        {
            if (inWorld)
            {
                Fresh.Enter(null, debugBuild);
            }
            else
            {
                Fresh.Launch(null, debugBuild);
            }
            Host.Program.Execute("click BTN_DebugScreen");
            EngineLoop.RunFrames(2);
            Assert.Equal(debugBuild, Camera.main.GetComponent<DebugScreen>() != null);
            Assert.Equal(debugBuild, Gui("Exit") != null);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void UnlockAchievementReachesSteam()
        {
            Fresh.Launch();
            AO_UnlockAchievement unlock = ScriptableObject.CreateInstance<AO_UnlockAchievement>();
            unlock.achievementName = EvergardenStats.WINGED_RABBIT;
            IEnumerator run = unlock.Execute(new ActionObject.ActionObjectExecuteContext());
            while (run.MoveNext()) { }
            int steam;
            SteamUserStats.GetStat("WingedRabbit", out steam);
            Assert.Equal(1, steam);
            Assert.Equal(1, EvergardenStats.GetStat("WingedRabbit", EvergardenStats.StatType.CUMULATIVE));
            Assert.True(Platform.Get().StoreStats());
            Assert.Contains("\"WingedRabbit\": 1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "steam", "stats.json")));
            Assert.Empty(Fresh.Exceptions);
        }

        // CUMULATIVE adds up, HIGHEST keeps the best, ROUND_HIGHEST only counts in memory until the round's end.
        [Theory]
        [InlineData(EvergardenStats.StatType.CUMULATIVE, 7, 7)]
        [InlineData(EvergardenStats.StatType.HIGHEST, 4, 4)]
        [InlineData(EvergardenStats.StatType.ROUND_HIGHEST, 0, 0)]
        public void UpdateStatSavesAndPushesByType(EvergardenStats.StatType type, int saved, int steam)
        {
            Fresh.Launch();
            EvergardenStats.UpdateStat("Gems", 4, type);
            EvergardenStats.UpdateStat("Gems", 3, type);
            int pushed;
            SteamUserStats.GetStat("Gems", out pushed);
            Assert.Equal(steam, pushed);
            Assert.Equal(saved, EvergardenStats.GetStat("Gems", type));
            Assert.Equal(saved, SaveGame.GetInt("Gems" + type, 0));
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void PlaytimeIsKeptInTheSaveAndSentWithEvents()
        {
            string data = Fresh.Launch();
            EngineLoop.FrameTime = 1f;
            EngineLoop.RunFrames(125);
            Host.Program.Execute("click BTN_Exit");
            EngineLoop.RunFrames(5);
            Assert.Equal(2, SaveGame.GetInt("playtime", 0));

            Fresh.Boot(data, true);
            Assert.True(EngineLoop.RunUntil(() => CylelinAnalytics.Instance() != null, 60));
            Assert.Equal(2, SaveGame.GetInt("playtime", 0));
            CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UN, "Gate");
            CylelinAnalytics.SetRoundTotal("Score", 10);
            CylelinAnalytics.SendAndClearRoundTotal();
            string[] log = File.ReadAllLines(Path.Combine(data, "analytics.log"));
            Assert.Equal("UN_Gate {\"playtime\":2}", log[log.Length - 2]);
            Assert.Equal("RoundEnd {\"Score_total\":10,\"playtime\":2}", log[log.Length - 1]);
            Assert.Empty(Fresh.Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnalyticsEventsAreLoggedOnlyWhileEnabled(bool enabled)
        {
            string data = Fresh.Launch();
            if (!enabled)
            {
                CylelinAnalytics.Disable();
            }
            CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UI, "Shovel");
            string log = Path.Combine(data, "analytics.log");
            Assert.Equal(enabled, File.Exists(log) && File.ReadAllText(log).Contains("UI_Shovel"));
            Assert.Empty(Fresh.Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SRDebuggerStartsOnLoadWhenItsSettingsSaySo(bool enabled)
        {
            // A new process: no SRDebugger services yet.
            ((IDictionary)typeof(SRF.Service.SRServiceManager).GetField("services", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            SRDebugger.Settings.Instance.IsEnabled = enabled;
            try
            {
                Fresh.Launch();
            }
            finally
            {
                SRDebugger.Settings.Instance.IsEnabled = true;
            }
            Assert.Equal(enabled, SRDebugger.Internal.Service.Console.Entries.Any(e => e.Message.StartsWith("Game Version")));
            Assert.Empty(Fresh.Exceptions);
        }

        // The image recorder example, as its README command runs it: one file per frame, in the format's own signature.
        [Theory]
        [InlineData("PNG", "png", new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A })]
        [InlineData("JPEG", "jpg", new byte[] { 0xFF, 0xD8, 0xFF })]
        [InlineData("EXR", "exr", new byte[] { 0x76, 0x2F, 0x31, 0x01 })]
        public void ImageRecorderExampleWritesOneImagePerFrame(string format, string ext, byte[] signature)
        {
            string dir = Path.Combine(Fresh.NewDataFolder(), "out");
            EngineLoop.Reset();
            Assert.Equal(0, Examples.ImageRecording.Main(new[] { dir, format, "3" }));
            Assert.Equal(new[] { "image_0000." + ext, "image_0001." + ext, "image_0002." + ext }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            foreach (string file in Directory.GetFiles(dir))
            {
                Assert.Equal(signature, File.ReadAllBytes(file).Take(signature.Length));
            }
        }

        [Fact]
        public void PieceIconIsRenderedOnceAndCachedPerDefinition()
        {
            Fresh.Launch();
            GamePieceDefinition def = GardenGame.Instance().defaultGameDef.mPlantPrefabs[1].pieceDefinition;
            Texture icon = GamePieceIconManager.Instance().GetIcon(def);
            Assert.IsType<Texture2D>(icon);
            Assert.Equal(128, icon.width);
            Assert.Same(icon, GamePieceIconManager.Instance().GetIcon(def));
            Assert.NotSame(icon, GamePieceIconManager.Instance().GetIcon(GardenGame.Instance().defaultGameDef.mPlantPrefabs[0].pieceDefinition));
            Assert.Null(GameObject.Find(def.spawnPrefab.name + "(Clone)"));
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void GridDebugShowsTheHoveredPieceAndDeleteRemovesAStackedOne()
        {
            Fresh.PastTutorial();
            BoardHandler board = Fresh.PlayRound();
            GamePiece under = board.GetAllEmptyPieces()[0];

            Host.Program.Execute("LeftAlt+D");
            EngineLoop.RunFrames(2);
            Fresh.ClickGui("Spawn a monolith");
            Fresh.ClickGui("Exit");
            GamePiece mono = under.StackedGamePiece();
            Assert.Equal(PieceType.Monolith, mono.mType);

            // the D of LeftAlt+D also turned the grid debug on
            EngineLoop.SetMousePosition(Fresh.ScreenOf(mono).Value);
            EngineLoop.RunFrames(2);
            Assert.StartsWith("Type: Monolith. axial: " + under.gridLocation + ", cube:", Gui("Type: "));
            Host.Program.Execute("Delete");
            EngineLoop.RunFrames(2);
            Assert.False(mono);
            Host.Program.Execute("D");
            EngineLoop.RunFrames(2);
            Assert.Null(WorldInteraction.Instance().GetComponent<GridDebugGUI>());
            Assert.Empty(Fresh.Exceptions);
        }
    }
}
