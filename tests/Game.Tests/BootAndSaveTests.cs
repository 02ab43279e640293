using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootAndSaveTests
    {
        [Fact]
        public void PlainStartMeetsNotOwnedAndQuits()
        {
            Fresh.Boot(Fresh.NewDataFolder(), false);
            Assert.True(EngineLoop.RunUntilQuit(10));
            Assert.False(Platform.Get().IsInitialized());
        }

        [Fact]
        public void SavedValuesAreReadBackByAFreshLoad()
        {
            string data = Fresh.NewDataFolder();
            Fresh.Launch(data);
            SaveGame.SetInt("testInt", 42);
            SaveGame.SetString("testString", "hello");
            EngineLoop.RunFrames(60);

            Fresh.Boot(data, true);
            EngineLoop.RunFrames(5);
            Assert.Equal(42, SaveGame.GetInt("testInt", 0));
            Assert.Equal("hello", SaveGame.GetString("testString"));
            Assert.False(EngineLoop.QuitRequested);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void TryGetIntAnswersOnlyForAStoredKey()
        {
            Fresh.Launch();
            int value = 7;
            Assert.False(SaveGame.TryGetInt("missing", ref value));
            Assert.Equal(7, value);
            SaveGame.SetInt("stored", 0);
            Assert.True(SaveGame.TryGetInt("stored", ref value));
            Assert.Equal(0, value);
        }

        [Fact]
        public void ARoundsTotalIsKeptAsTheStatsRoundBest()
        {
            Fresh.Launch();
            EvergardenStats.UpdateStat(EvergardenStats.TOTAL_MONOLITHS, 2, EvergardenStats.StatType.ROUND_HIGHEST);
            EvergardenStats.UpdateStat(EvergardenStats.TOTAL_MONOLITHS, 1, EvergardenStats.StatType.ROUND_HIGHEST);
            EvergardenStats.SendAndClearRoundTotal();
            EvergardenStats.UpdateStat(EvergardenStats.TOTAL_MONOLITHS, 2, EvergardenStats.StatType.ROUND_HIGHEST);
            EvergardenStats.SendAndClearRoundTotal();
            Assert.Equal(3, EvergardenStats.GetStat(EvergardenStats.TOTAL_MONOLITHS, EvergardenStats.StatType.ROUND_HIGHEST));
        }

        [Fact]
        public void AScoreForALeaderboardSteamLacksFails()
        {
            Fresh.Launch();
            string[] boards = (string[])typeof(SteamUserStats).GetField("s_boards", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            boards[0] = "Weekly";   // Steam has no "High Score" board
            string failed = null;
            try
            {
                GardenGame.Instance().StartCoroutine(Platform.Get().SubmitScore(5, () => { }, r => { }, m => failed = m));
                Assert.True(EngineLoop.RunUntil(() => failed != null, 60));
            }
            finally
            {
                boards[0] = "High Score";
            }
        }

        [Fact]
        public void ASaveSteamCannotWriteIsReported()
        {
            string data = Fresh.NewDataFolder();
            Directory.CreateDirectory(Path.Combine(data, "steam"));
            File.WriteAllText(Path.Combine(data, "steam", "remote"), "");   // remote storage cannot make its folder
            List<string> errors = new List<string>();
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += log;
            Fresh.Launch(data);
            EngineLoop.RunFrames(40);
            SaveGame.SetInt("testInt", 42);
            Application.logMessageReceived -= log;
            Assert.Contains("Error during DoSave: could not write ever_save.bin", errors);
        }
    }
}
