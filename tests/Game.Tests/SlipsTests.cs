using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SlipsTests
    {
        static void ClickOn(string name)
        {
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position), 3);
        }

        [Fact]
        public void AZoomOnTopOfAZoomIsTheActiveTriggerAndBackUnwindsThemInTurn()
        {
            Fresh.Enter(Fresh.PastTutorial());
            MetaWorldCamera camera = MetaWorldCamera.Instance();
            ClickOn("ZoomTrigger");
            EngineLoop.RunFrames(62);
            ClickOn("GemPlanterView");
            EngineLoop.RunFrames(90);
            Assert.Equal("GemPlanterView", camera.ActiveCameraTrigger.name);
            Assert.True(UIManager.Instance().screen_metaInventory.gameObject.activeSelf);
            Host.Program.Execute("click BTN_CameraBack");
            EngineLoop.RunFrames(70);
            Assert.Equal("ZoomTrigger", camera.ActiveCameraTrigger.name);
            Fresh.NoExceptions();
        }

        [Fact]
        public void AMoodHoldsItsDurationAfterBlendingIn()
        {
            Fresh.Enter(Fresh.PastTutorial());
            RenderSettings.ambientLight = Color.black;
            MoodManager.GlobalMoodSettings mood = new MoodManager.GlobalMoodSettings { ambientColor = Color.white, duration = 1f, blendInTime = 1f, blendOutTime = 1f };
            MoodManager.Instance().AddMoodOverride(mood, null);
            EngineLoop.RunFrames(115);
            Assert.Equal(Color.white, RenderSettings.ambientLight);
            EngineLoop.RunFrames(70);
            Assert.Equal(Color.black, RenderSettings.ambientLight);
        }

        [Fact]
        public void ThePlayingScreenShowsTheStartPiecesScoreDuringThePowerupChoice()
        {
            Fresh.Enter(Fresh.PastTutorial());
            Fresh.StartRound();
            string shown = UIManager.Instance().screen_playing.scoreCounter.text;
            Assert.NotEqual("0", shown);
            Assert.Equal(UIManager.Instance().screen_gamePlayModes.scoreCounter.text, shown);
        }

        [Fact]
        public void APowerupPickedInARoundLeftBeforePlayStaysWithThePlayer()
        {
            Fresh.Enter(Fresh.PastTutorial(), true);
            Fresh.StartRound();
            Fresh.Cheat(1);
            Inventory powerups = GardenGame.Instance().powerupInventory;
            Assert.Equal(1, powerups.GetItemCount(0));
            Fresh.Drag(new Vector3(300, 400, 0), new Vector3(300, 80, 0));    // from the powerup bar into the round's
            Assert.Equal(1, BoardHandler.Instance().inventory.GetItemCount(0));
            Host.Program.Execute("click BTN_Back");
            EngineLoop.RunFrames(120);
            Fresh.CloseRoundEndOverlays();

            Fresh.StartRound();
            UI_InventoryItemSlot slot = UIManager.Instance().screen_Powerups.inventoryUI.GetComponentInChildren<UI_InventoryItemSlot>();
            Assert.Equal("1", slot.countLabel.text);
            Host.Program.Execute("click BTN_PowerupPlay");
            EngineLoop.RunFrames(5);
            Assert.Equal(1, powerups.GetItemCount(0));
            Fresh.NoExceptions();
        }
    }
}
