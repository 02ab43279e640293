using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BugReportTests
    {
        string lists;

        // Starts with a board holding the given lists, plays into the world, pauses and opens the bug-report screen.
        UIScreen_BugReport Open(params string[] listNames)
        {
            string data = Fresh.NewDataFolder();
            lists = Path.Combine(data, "trello", "Heli Game Bug Reports");
            foreach (string name in listNames)
            {
                Directory.CreateDirectory(Path.Combine(lists, name));
            }
            Fresh.Launch(data);
            Lines("click BTN_Play");
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.Meta, 400));
            Lines("wait 40", "Escape", "click BTN_BugReport");
            return UIManager.Instance().screen_BugReport;
        }

        static void Lines(params string[] lines)
        {
            foreach (string line in lines)
            {
                EngineLoop.RunFrames(Host.Program.Execute(line) + 1);
            }
        }

        static void Submit(string title, string description, int category)
        {
            Lines("type Title " + title, "type Description " + description, "type Email player@example.com", "set Category " + category);
            Debug.Log("before the report");
            Lines("click BTN_Submit");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SubmitFilesACardWithAttachmentsAndShowsItsLink(bool withScreenshot)
        {
            UIScreen_BugReport screen = Open("Bugs", "Feedback");
            if (!withScreenshot)
            {
                Lines("click Screenshot");
            }
            Submit("Stuck", "The gate stays shut", 1);
            Assert.True(EngineLoop.RunUntil(() => screen.Message.text == "Submitted!", 600));
            EngineLoop.RunFrames(1);

            string card = Directory.GetDirectories(Path.Combine(lists, "Feedback")).Single();
            Assert.Empty(Directory.GetDirectories(Path.Combine(lists, "Bugs")));
            Assert.Equal("Stuck", File.ReadAllText(Path.Combine(card, "name.txt")));
            string desc = File.ReadAllText(Path.Combine(card, "desc.txt"));
            Assert.StartsWith("player@example.com\n\nThe gate stays shut\n\nConsole:", desc);
            Assert.Contains("before the report", desc);
            Assert.DoesNotContain("Game Version", desc);
            Assert.Contains("Game Version", File.ReadAllText(Path.Combine(card, "attachments", "0_ConsoleAndSystemInfo.txt")));
            string[] files = Directory.GetFiles(Path.Combine(card, "attachments")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(withScreenshot ? new[] { "0_ConsoleAndSystemInfo.txt", "ever_save.bin", "screenshot.png" }
                : new[] { "0_ConsoleAndSystemInfo.txt", "ever_save.bin" }, files);
            if (withScreenshot)
            {
                byte[] png = File.ReadAllBytes(Path.Combine(card, "attachments", "screenshot.png"));
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            }
            Assert.Equal("", screen.title.text + screen.description.text + screen.email.text);
            string link = "https://trello.com/c/" + Path.GetFileName(card);
            Assert.Equal(link, GUIUtility.systemCopyBuffer);
            Assert.Contains(EngineLoop.GuiControls, c => c.Key == link);
            Assert.Empty(Fresh.Exceptions);
        }

        [Theory]
        [InlineData("", "The gate stays shut", "Please include a title")]
        [InlineData("Stuck", "", "Please include a description")]
        public void AMissingTitleOrDescriptionSendsNothing(string title, string description, string message)
        {
            UIScreen_BugReport screen = Open("Bugs");
            Submit(title, description, 0);
            EngineLoop.RunFrames(400);
            Assert.Equal(message, screen.Message.text);
            Assert.Empty(Directory.GetDirectories(Path.Combine(lists, "Bugs")));
            Assert.Equal("", GUIUtility.systemCopyBuffer);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void ACategoryWithNoListFailsAndClaimsNoSuccess()
        {
            UIScreen_BugReport screen = Open("Feedback");
            Submit("Stuck", "The gate stays shut", 0);
            EngineLoop.RunFrames(400);
            Assert.Equal("Submitting....", screen.Message.text);
            Assert.Empty(Directory.GetDirectories(Path.Combine(lists, "Feedback")));
            Assert.Equal("", GUIUtility.systemCopyBuffer);
            Assert.Contains("No such list found: Bugs", Assert.Single(Fresh.Exceptions));
        }
    }
}
