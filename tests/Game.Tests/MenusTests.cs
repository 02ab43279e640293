using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenusTests
    {
        string data = Fresh.NewDataFolder();

        void Boot(bool debug = false)
        {
            Fresh.Launch(data, debug);
        }

        static void Click(string name, int frames = 2)
        {
            Assert.True(Host.Program.Click(name));
            EngineLoop.RunFrames(frames);
        }

        static void Line(string line)
        {
            Host.Program.Execute(line);
            EngineLoop.RunFrames(2);
        }

        static void Keys(params KeyCode[] keys)
        {
            EngineLoop.PressKeys(keys);
            EngineLoop.RunFrames(2);
        }

        static UIManager UI
        {
            get { return UIManager.Instance(); }
        }

        static T Widget<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        byte[] SaveFile()
        {
            return File.ReadAllBytes(Path.Combine(data, "steam", "remote", "ever_save.bin"));
        }

        void PlayToMeta()
        {
            Click("BTN_Play");
            Assert.True(EngineLoop.RunUntil(() => GameLoader.Instance().FinishedLoading(), 300));
            EngineLoop.RunFrames(40);
            Assert.Equal(GameState.Meta, GardenGame.Instance().mGameState);
        }

        [Fact]
        public void LaunchScreenShowsVersionAndRunsDebugButtonsCheatsAndExit()
        {
            Boot(debug: true);
            Assert.Equal("Version: 1.0(build 6)", UI.screen_launch.versionLabel.text);
            Keys(KeyCode.L);
            Keys(KeyCode.O);
            Keys(KeyCode.V);
            Keys(KeyCode.E);
            Assert.True(SaveGame.unlockAllNodes);
            Assert.False(SaveGame.unlockAll);
            Assert.Equal(1, SaveGame.GetInt("finishedTutorial", 0));
            foreach (string gem in new[] { "BTN_Gems0", "BTN_Gems1", "BTN_Gems2", "BTN_Gems3" })
            {
                Click(gem);
            }
            Assert.Equal(20, SaveGame.GetInt("inv_RedTriGem1", 0));
            Click("BTN_UnlockAll");
            Assert.True(SaveGame.unlockAll);
            Assert.False(UI.screen_launch.unlockAllBtn.activeSelf);
            Assert.Equal(0, SaveGame.GetInt("inv_RedTriGem1", 0));

            EngineLoop.RunFrames(3600);
            Click("BTN_Exit", 0);
            Assert.True(EngineLoop.QuitRequested);
            Assert.Empty(Fresh.Exceptions);
            Boot();
            Assert.Equal(1, SaveGame.GetInt("playtime", 0));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DebugButtonsShowOnlyInADebugBuild(bool debug)
        {
            Boot(debug);
            Assert.Equal(debug, UI.screen_launch.unlockAllBtn.activeSelf);
            Assert.Equal(debug, UI.screen_launch.unlockAllNodesBtn.activeSelf);
            Assert.Equal(debug, UI.screen_launch.newSkipTutBN.activeSelf);
            Click("BTN_Options");
            Assert.Equal(debug, UI.screen_Options.openLogDirBtn.activeSelf);
            if (debug)
            {
                Click("BTN_OpenLogDir");
                Assert.Equal(data, OpenInFileBrowser.LastOpened);
            }
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void SkipTutorialWipesTheSaveWritesTheTutorialKeysAndPlays()
        {
            Boot(debug: true);
            SaveGame.SetInt("someProgress", 5);
            Click("BTN_SkipTutorial");
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.Meta, 400));
            Assert.Equal(1, SaveGame.GetInt("finishedTutorial", 0));
            Assert.Equal(0, SaveGame.GetInt("someProgress", 0));
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void EscapePausesAndThePauseButtonsResumeResetAndExit()
        {
            Boot();
            SaveGame.SetInt("someProgress", 5);
            PlayToMeta();
            Keys(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(UI.screen_Paused.gameObject.activeSelf);
            Click("BTN_BugReport");
            Assert.True(UI.screen_BugReport.gameObject.activeSelf);
            Click("BTN_Resume");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(UI.screen_Paused.gameObject.activeSelf);

            Keys(KeyCode.Escape);
            Keys(KeyCode.Escape);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(UI.screen_Paused.gameObject.activeSelf);
            Keys(KeyCode.Escape);
            Click("BTN_MainMenu");
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.LaunchScreen, 60));
            Assert.Equal(5, SaveGame.GetInt("someProgress", 0));
            PlayToMeta();
            Keys(KeyCode.Escape);
            Click("BTN_Restart");
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.LaunchScreen, 60));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, SaveGame.GetInt("someProgress", 0));
            PlayToMeta();
            Keys(KeyCode.Escape);
            Click("BTN_ExitGame", 0);
            Assert.True(EngineLoop.QuitRequested);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void OptionsSetVolumesScreenAndLanguageAndARestartShowsTheSavedVolumes()
        {
            try
            {
                Boot();
                Line("click BTN_Options");
                Line("set SFXVolume 40");
                Line("set MusicVolume 70");
                float db;
                Assert.True(GardenGame.Instance().audioMixer.GetFloat("SoundFX", out db));
                Assert.Equal(-80f + 80f * Mathf.Sqrt(1f - 0.36f), db, 3);
                Line("click Fullscreen");
                Assert.False(Screen.fullScreen);
                Assert.False(GameOptions.GetFullscreen());
                Line("set Resolution 0");
                Assert.Equal(1280, Screen.width);
                Assert.Equal(1280, GameOptions.GetCurrentResolution().width);
                Line("set Language 1");
                Assert.Equal("French", LocalizationManager.CurrentLanguage);
                Click("BTN_CloseOptions", 60);
                Assert.False(UI.screen_Options.gameObject.activeSelf);

                Boot();
                Click("BTN_Options");
                Assert.Equal(40f, UI.screen_Options.sfxVol.value);
                Assert.Equal(70f, UI.screen_Options.MusicVol.value);
                Assert.True(GardenGame.Instance().audioMixer.GetFloat("Music", out db));
                Assert.Equal(-80f + 80f * Mathf.Sqrt(1f - 0.09f), db, 3);
                Assert.Empty(Fresh.Exceptions);
            }
            finally
            {
                LocalizationManager.CurrentLanguage = "English";
            }
        }

        [Theory]
        [InlineData("SoundFX", 0f, -80f)]
        [InlineData("SoundFX", 100f, 0f)]
        [InlineData("Music", 0f, -80f)]
        [InlineData("Music", 100f, 0f)]
        public void VolumeCurveEndsAtSilenceAndFullLevel(string exposed, float percent, float expectedDb)
        {
            Boot();
            Click("BTN_Options");
            Line("set " + (exposed == "Music" ? "MusicVolume " : "SFXVolume ") + percent);
            float db;
            Assert.True(GardenGame.Instance().audioMixer.GetFloat(exposed, out db));
            Assert.Equal(expectedDb, db, 3);
            Assert.Equal((int)percent, SaveGame.GetInt(exposed, -1));
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void AnInputLineThatThrowsIsLoggedAndTheNextLineStillActs()
        {
            Boot();
            Line("click BTN_Options");
            Line("set SFXVolume loud");
            Assert.Contains("FormatException", Assert.Single(Fresh.Exceptions));
            Line("set SFXVolume 40");
            Assert.Equal(40, SaveGame.GetInt("SoundFX", -1));
        }

        [Fact]
        public void ResetAsksOnceAndResetsOnTheSecondPress()
        {
            Boot();
            SaveGame.SetInt("someProgress", 5);
            Click("BTN_Options");
            Click("BTN_Reset");
            Assert.Equal("ResetConfirm", UI.screen_Options.resetLabel.text);
            Assert.Equal(5, SaveGame.GetInt("someProgress", 0));
            Click("BTN_Reset");
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.LaunchScreen, 60));
            Assert.Equal(0, SaveGame.GetInt("someProgress", 0));
            Click("BTN_Options");
            Assert.Equal("ResetGame", UI.screen_Options.resetLabel.text);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void SavesGoToRemoteStorageAndDebugKeysWriteLoadAndPrintSnapshots()
        {
            Boot(debug: true);
            SaveGame.SetInt("someProgress", 5);
            EngineLoop.RunFrames(40);
            Boot(debug: true);
            Assert.Equal(5, SaveGame.GetInt("someProgress", 0));
            Assert.Equal("none", SaveGame.GetString("missing", "none"));

            Keys(KeyCode.LeftShift, KeyCode.Alpha2);
            Assert.True(File.Exists(Path.Combine(data, "debug_save_2.bin")));
            SaveGame.SetInt("someProgress", 6);
            Keys(KeyCode.LeftShift, KeyCode.LeftAlt, KeyCode.Alpha2);
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.Meta, 400));
            Assert.Equal(5, SaveGame.GetInt("someProgress", 0));

            List<string> logs = new List<string>();
            Application.LogCallback log = (message, stack, type) => logs.Add(message);
            Application.logMessageReceived += log;
            Keys(KeyCode.LeftShift, KeyCode.S);
            Application.logMessageReceived -= log;
            Assert.Contains("someProgress:5", logs);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void SavesAreRateLimitedAndSkippedInTheTutorialUnlessForced()
        {
            Boot();
            EngineLoop.RunFrames(40);
            byte[] before = SaveFile();
            GlobalSceneState.GetInstance().SetIsTutorial(true);
            SaveGame.SetInt("someProgress", 5);
            EngineLoop.RunFrames(40);
            Assert.Equal(before, SaveFile());
            SaveGame.TrySave(true);
            byte[] forced = SaveFile();
            Assert.NotEqual(before, forced);

            GlobalSceneState.GetInstance().SetIsTutorial(false);
            SaveGame.SetInt("someProgress", 6);
            EngineLoop.RunFrames(20);
            Assert.Equal(forced, SaveFile());
            EngineLoop.RunFrames(15);
            Assert.NotEqual(forced, SaveFile());
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void LeaderboardPagesUpFromThePlayersRankToTheTop()
        {
            Directory.CreateDirectory(Path.Combine(data, "steam"));
            File.WriteAllText(Path.Combine(data, "steam", "leaderboards.json"), "{\"High Score\": {\"1\": 50, \"2\": 40, \"3\": 30, \"4\": 20, \"76561197960265729\": 10}}");
            Boot();
            Click("BTN_Leaderboard", 10);
            UIScreen_Leaderboard board = UI.screen_Leaderboard;
            Assert.Equal("#3", board.mRanks[0].text);   // the player's rank 5 in the middle
            Click("BTN_PageUp", 10);
            Assert.Equal("#1", board.mRanks[0].text);
            Assert.Equal("#5", board.mRanks[4].text);
            Assert.False(board.mUp.activeSelf);
            Assert.True(board.mDown.activeSelf);
        }

        [Fact]
        public void MessagesOverlaysDialogAndCinematicModeShowAndClose()
        {
            Boot();
            UI.SetPlayerMessage("hello", 1f, Color.red);
            EngineLoop.RunFrames(40);
            Text message = Widget<Text>("PlayerMessage/Text");
            Assert.Equal("hello", message.text);
            Assert.Equal(Color.red, message.color);
            EngineLoop.RunFrames(60);
            Assert.False(message.gameObject.activeInHierarchy);

            UI.screen_TextOverlay.EnableWithText("words");
            Assert.Equal("words", UI.screen_TextOverlay.label.text);
            Click("BTN_CloseText");
            Assert.False(UI.screen_TextOverlay.gameObject.activeSelf);
            int calls = 0;
            UI.screen_Dialog.ShowDialog("question", "OK", () => calls++);
            Assert.Equal("question", UI.screen_Dialog.mMessage.text);
            Click("BTN_OK");
            Assert.Equal(1, calls);
            Assert.False(UI.screen_Dialog.gameObject.activeSelf);
            UI.screen_Dialog.ShowDialog("again", "OK", () => calls += 10);
            Click("BTN_OK");
            Assert.Equal(11, calls);

            PlayToMeta();
            UI.screen_UnlockOverlay.EnableWithTextAndPrefab("head", "content", "desc", new GameObject("Prize"));
            Assert.Equal("head", UI.screen_UnlockOverlay.headerLabel.text);
            Assert.NotNull(UI.screen_UnlockOverlay.previewRoot.Find("Prize(Clone)"));
            Click("BTN_CloseUnlock");
            Assert.False(UI.screen_UnlockOverlay.gameObject.activeSelf);

            CinematicMode.SetActive(true, true);
            EngineLoop.RunFrames(70);
            Assert.False(UI.screen_meta.gameObject.activeSelf);
            Assert.Equal(1f, Widget<RectTransform>("Letterboxes/Top").localScale.y);
            CinematicMode.SetActive(false);
            EngineLoop.RunFrames(70);
            Assert.True(UI.screen_meta.gameObject.activeSelf);
            Assert.Null(GameObject.Find("Letterboxes/Top"));
            Assert.Empty(Fresh.Exceptions);
        }

        // A list item's secure web address is fetched as an image, not shown as its label.
        [Fact]
        public void AListItemsWebAddressIsFetchedNotShownAsText()
        {
            Boot();
            GameObject row = new GameObject("Row");
            GameObject label = new GameObject("Label");
            label.transform.SetParent(row.transform);
            label.AddComponent<Text>();
            UI_ListPopulator list = new GameObject("List").AddComponent<UI_ListPopulator>();
            list.prefabItem = row;
            list.itemLookup = new[] { new UI_ListPopulator.ListItemLookup { objectLink = label, id = "icon" } };
            string[] values = { "https://example.com/a.png", "words" };
            list.SetListData(values.Select(v => new Hashtable { { "icon", v } }).ToList());
            Assert.Equal(new[] { "", "words" }, values.Select((v, i) => list.transform.Find(i + "/Label").GetComponent<Text>().text ?? ""));
        }
    }
}
