using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MetaTests
    {
        // Notes the focus calls that the camera makes on a node's point of interest.
        class Probe : PointOfInterest
        {
            public List<string> calls = new List<string>();
            public override void OnGainedFocus() { calls.Add("gained"); }
            public override void OnCameraApproaching() { calls.Add("approaching"); }
            public override void OnLostFocus() { calls.Add("lost"); }
        }

        static MetaWorldCamera Enter(string data = null, System.Action atLaunch = null)
        {
            Fresh.Enter(data, false, atLaunch);
            return MetaWorldCamera.Instance();
        }

        static NavNode Node(string name)
        {
            return GameObject.Find(name).GetComponent<NavNode>();
        }

        static GameObject Arrow(string from, string to)
        {
            return Node(from).connections.Find(c => c.targetNode.name == to).arrow.gameObject;
        }

        static CameraOverrideParms Parms(float hold, int priority = 0, string id = null)
        {
            return new CameraOverrideParms { overrideTime = hold, blendInTime = 0.5f, blendOutTime = 0.5f, priority = priority, overrideID = id, activateCinematicMode = false };
        }

        [Fact]
        public void PlayEntersTheWorldAtTheStartNode()
        {
            MetaWorldCamera camera = Enter();
            Assert.Equal(GameState.Meta, GardenGame.Instance().mGameState);
            Assert.True(UIManager.Instance().screen_meta.gameObject.activeSelf);
            Assert.Equal(Node("NavNode_Home"), camera.targetNode);
            Assert.Equal(camera.targetNode.transform.position, camera.transform.position);
            Assert.Same(camera.myCamera, Camera.main);
            Assert.True(Arrow("NavNode_Home", "NavNode_Lookout").activeSelf);
            Assert.False(Arrow("NavNode_Home", "NavNode_PathA(1)").activeSelf);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void ClickingAnArrowTravelsToItsNode()
        {
            MetaWorldCamera camera = Enter();
            NavNode home = Node("NavNode_Home"), lookout = Node("NavNode_Lookout");
            Probe from = home.gameObject.AddComponent<Probe>(), to = lookout.gameObject.AddComponent<Probe>();
            home.pointOfInterest = from;
            lookout.pointOfInterest = to;
            int moved = 0, finished = 0;
            camera.onCameraMoved += () => moved++;
            camera.onCameraMovedFinished += () => finished++;

            Fresh.ClickAt(Camera.main.WorldToScreenPoint(Arrow("NavNode_Home", "NavNode_Lookout").transform.position));
            Assert.Equal(lookout, camera.targetNode);
            Assert.True(camera.IsDoingBlend);
            Assert.Equal(new[] { "lost" }, from.calls);
            Assert.Equal(new[] { "approaching" }, to.calls);
            EngineLoop.RunFrames(60);
            Assert.InRange(camera.transform.position.x, 1f, 29f);
            EngineLoop.RunFrames(62);
            Assert.False(camera.IsDoingBlend);
            Assert.Equal(lookout.transform.position, camera.transform.position);
            Assert.Equal(new[] { "approaching", "gained" }, to.calls);
            Assert.Equal(1, moved);
            Assert.Equal(1, finished);
            Assert.True(Arrow("NavNode_Lookout", "NavNode_Home").activeSelf);
            Assert.Empty(Fresh.Exceptions);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnUnlockedNodeIsSavedAndRestoredAfterAReload(bool live)
        {
            string data = Fresh.NewDataFolder();
            Enter(data, live ? null : (System.Action)SaveGame.SetTutorialSaveKeys);
            if (live)
            {
                Node("NavNode_PathA(1)").DoUnlock(true);
                Assert.Equal(1, SaveGame.GetInt("World1NavNode_PathA(1)", 0));
                Assert.True(Arrow("NavNode_Home", "NavNode_PathA(1)").activeSelf);
                EngineLoop.RunFrames(60);
                Enter(data);
            }
            Assert.True(Node("NavNode_PathA(1)").unlocked);
            Assert.True(Arrow("NavNode_Home", "NavNode_PathA(1)").activeSelf);
            Assert.Empty(Fresh.Exceptions);
        }

        [Theory]
        [InlineData("NavNode_Lookout", true)]
        [InlineData("NavNode_PathA(1)", false)]
        public void TheCheckpointButtonTakesTheCameraHome(string away, bool shown)
        {
            MetaWorldCamera camera = Enter();
            Node(away).DoUnlock(true);
            Fresh.Walk("NavNode_Home", away);
            Assert.Equal(Node(away), camera.targetNode);
            Assert.Equal(shown, Host.Program.Click("BTN_Checkpoint"));
            if (shown)
            {
                EngineLoop.Step();
                Assert.True(camera.colorOverlayManager.colorOverlay.enabled);
                EngineLoop.RunFrames(15);
                Assert.Equal(Node("NavNode_Home"), camera.targetNode);
                Assert.Equal(Node("NavNode_Home").transform.position, camera.transform.position);
                Assert.False(GameObject.Find("BTN_Checkpoint"));
            }
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void ClickingATriggerZoomsInUntilBack()
        {
            MetaWorldCamera camera = Enter();
            CameraOverrideTrigger trigger = GameObject.Find("ZoomTrigger").GetComponent<CameraOverrideTrigger>();
            List<string> events = new List<string>();
            camera.OnCameraOverrideStarted += o => events.Add("started");
            camera.OnCameraOverrideBlendOutStart += o => events.Add("blendOut");
            camera.OnCameraOverrideEnded += o => events.Add("ended");

            Fresh.ClickAt(Camera.main.WorldToScreenPoint(trigger.transform.position));
            Assert.Equal(new[] { "started" }, events);
            Assert.Same(trigger, camera.ActiveCameraTrigger);
            Assert.Same(trigger, camera.GetActiveOverride().triggerOwner);
            Assert.True(camera.IsDoingBlend);
            Assert.False(trigger.GetComponent<Collider>().enabled);
            EngineLoop.RunFrames(62);
            Assert.False(camera.IsDoingBlend);
            Assert.Equal(trigger.transform.position.z - 15f, camera.transform.position.z, 3);
            Assert.True(Host.Program.Click("BTN_CameraBack"));
            Assert.Equal(new[] { "started", "blendOut" }, events);
            Assert.Null(camera.ActiveCameraTrigger);
            Assert.True(camera.IsDoingBlend);
            EngineLoop.RunFrames(62);
            Assert.Equal(new[] { "started", "blendOut", "ended" }, events);
            Assert.Null(camera.GetActiveOverride());
            Assert.True(trigger.GetComponent<Collider>().enabled);
            Assert.Equal(camera.targetNode.transform.position, camera.transform.position);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void TheHighestPriorityOverrideIsActiveAndTheNewestWinsATie()
        {
            MetaWorldCamera camera = Enter();
            Transform target = GameObject.Find("ZoomTrigger").transform;
            CameraOverrideInstance high = camera.AddCameraOverride(Parms(-1, 1, "high"), target);
            CameraOverrideInstance low = camera.AddCameraOverride(Parms(-1, 0), target);
            Assert.Same(high, camera.GetActiveOverride());
            CameraOverrideInstance tie = camera.AddCameraOverride(Parms(-1, 1), target);
            Assert.Same(tie, camera.GetActiveOverride());
            camera.EndCameraOverride(tie.parms);
            Assert.Same(high, camera.GetActiveOverride());
            camera.EndCameraOverrideByID("high");
            Assert.Same(low, camera.GetActiveOverride());
            Assert.Empty(Fresh.Exceptions);
        }

        // Blend in 0.5 s, hold, blend out 0.5 s; a hold of zero or less lasts until the override is ended.
        [Theory]
        [InlineData(2f)]
        [InlineData(0f)]
        [InlineData(-1f)]
        public void AnOverrideHoldsForItsTimeThenBlendsBackOut(float hold)
        {
            MetaWorldCamera camera = Enter();
            Vector3 home = camera.transform.position;
            CameraOverrideParms parms = Parms(hold, 0, "zoom");
            parms.FOVOverride = 20f;
            parms.distanceOverride = 5f;
            CameraOverrideInstance o = camera.AddCameraOverride(parms, GameObject.Find("ZoomTrigger").transform);
            EngineLoop.RunFrames(31);
            Assert.False(camera.IsDoingBlend);
            Assert.Equal(20f, camera.myCamera.fieldOfView, 3);
            Assert.Equal(o.targetLocation, camera.transform.position);
            EngineLoop.RunFrames(117);
            Assert.True(o.overrideTimeLeft > 0f);
            EngineLoop.RunFrames(4);
            if (hold <= 0f)
            {
                Assert.True(o.overrideTimeLeft > 0f);
                camera.EndCameraOverrideByID("zoom");
            }
            Assert.True(o.overrideTimeLeft <= 0f);
            Assert.True(camera.IsDoingBlend);
            EngineLoop.RunFrames(32);
            Assert.True(o.finishedOverride);
            Assert.False(camera.IsDoingBlend);
            Assert.Equal(home, camera.transform.position);
            Assert.Equal(60f, camera.myCamera.fieldOfView);
            Assert.Empty(Fresh.Exceptions);
        }

        // Cinematic mode for the override's time; the end callback when blend-out starts or only once it is over.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AFadeOverrideCutsUnderTheFadeAndCallsBackAsItsBlendOutSays(bool asynchronous)
        {
            MetaWorldCamera camera = Enter();
            CameraOverrideParms parms = Parms(0.5f);
            parms.doFadeInsteadOfMove = true;
            parms.activateCinematicMode = true;
            parms.asyncrounousBlendOut = asynchronous;
            bool called = false;
            CameraOverrideInstance o = camera.AddCameraOverride(parms, GameObject.Find("ZoomTrigger").transform, () => called = true);
            Assert.True(CinematicMode.IsActive);
            EngineLoop.RunFrames(20);
            Assert.True(camera.colorOverlayManager.colorOverlay.enabled);
            Assert.Equal(camera.targetNode.transform.position, camera.transform.position);
            EngineLoop.RunFrames(15);
            Assert.Equal(o.targetLocation, camera.transform.position);
            EngineLoop.RunFrames(30);
            Assert.True(o.overrideTimeLeft <= 0f && !o.finishedOverride);
            Assert.Equal(asynchronous, called);
            EngineLoop.RunFrames(35);
            Assert.True(called && o.finishedOverride);
            Assert.Equal(camera.targetNode.transform.position, camera.transform.position);
            EngineLoop.RunFrames(3);
            Assert.False(CinematicMode.IsActive);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void CinematicModeHidesArrowsEndsTriggerZoomsAndTheFreeCameraTakesMyCamera()
        {
            MetaWorldCamera camera = Enter();
            GameObject arrow = Arrow("NavNode_Home", "NavNode_Lookout");
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("ZoomTrigger").transform.position));
            CinematicMode.SetActive(true);
            Assert.False(arrow.activeSelf);
            Assert.Null(camera.ActiveCameraTrigger);
            CinematicMode.SetActive(false);
            EngineLoop.RunFrames(3);
            Assert.True(arrow.activeSelf);

            EngineLoop.PressKeys(KeyCode.LeftShift, KeyCode.RightShift);
            EngineLoop.Step();
            Assert.Same(CinematicCamera.Instance().transform, camera.myCamera.transform.parent);
            EngineLoop.Step();
            Assert.False(camera.gameObject.activeSelf);
            EngineLoop.PressKeys(KeyCode.LeftShift, KeyCode.RightShift);
            EngineLoop.RunFrames(2);
            Assert.True(camera.gameObject.activeSelf);
            Assert.True(camera.myCamera);
            Assert.Same(camera.transform, camera.myCamera.transform.parent);
            Assert.False(CinematicCamera.Instance());
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void AnUnlockedArrowsHighlightHiddenBeforeItIsDestroyedIsNotHandedOutAgain()
        {
            Enter();
            MetaArrow arrow = Arrow("NavNode_Home", "NavNode_Lookout").GetComponent<MetaArrow>();
            arrow.SetHighlightActive(true);
            arrow.DoUnlock();
            arrow.SetHighlightActive(false);
            EngineLoop.RunFrames(8 * 60 + 2);
            arrow.SetHighlightActive(true);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("ArrowHighlight") && t.position == arrow.transform.position);
            Assert.Empty(Fresh.Exceptions);
        }

        [Fact]
        public void BlurAndShakeLastTheirTime()
        {
            MetaWorldCamera camera = Enter();
            UIManager.Instance().screen_UnlockOverlay.EnableWithTextAndPrefab("h", "c", "d", new GameObject("Preview"));
            Assert.True(camera.blurEffect.enabled);
            Assert.True(Host.Program.Click("BTN_CloseUnlock"));
            Assert.False(camera.blurEffect.enabled);

            AO_Screenshake shake = ScriptableObject.CreateInstance<AO_Screenshake>();
            shake.shakeAmount = 5f;
            shake.shakeDuration = 0.5f;
            GardenGame.Instance().StartCoroutine(shake.Execute(null));
            EngineLoop.RunFrames(10);
            Assert.NotEqual(Quaternion.identity, camera.myCamera.transform.localRotation);
            EngineLoop.RunFrames(25);
            Assert.Equal(Quaternion.identity, camera.myCamera.transform.localRotation);
            Assert.Empty(Fresh.Exceptions);
        }

        // The newest fade tints at its own blend; stopping all ends every fade that its holder waits on.
        [Fact]
        public void TheNewestFadeTintsAtItsOwnBlendAndStoppingAllEndsEveryFade()
        {
            ScreenFadeManager fades = Enter().colorOverlayManager;
            ScreenFadeInstance held = fades.AddScreenFade(new ScreenFadeParms { color = Color.red, duration = 5f });
            ScreenFadeInstance newest = fades.AddScreenFade(new ScreenFadeParms { color = Color.blue, blendInTime = 1f, duration = 5f });
            EngineLoop.RunFrames(30);
            Assert.Equal(1f, fades.colorOverlay.color.b);
            Assert.Equal(0.5f, fades.colorOverlay.color.a, 3);
            fades.StopAllScreenFade();
            Assert.True(held.finishedOverride && newest.finishedOverride);
            Assert.False(fades.colorOverlay.enabled);
        }

        class Pad : Rewired.Controller
        {
            public Pad() : base(Rewired.ControllerType.Joystick, "Pad") { }
        }

        // A gamepad in use from the start: the world runs with the hover cell empty and no error.
        [Fact]
        public void AGamepadFromTheStartRunsTheWorldWithNoError()
        {
            System.Reflection.FieldInfo last = typeof(Rewired.Player.ControllerHelper).GetField("lastActive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            object controllers = Rewired.ReInput.players.GetPlayer(0).controllers;
            object keyboard = last.GetValue(controllers);
            last.SetValue(controllers, new Pad());
            try
            {
                Enter();
                Assert.Equal(ControlMode.InputMode.GAMEPAD, ControlMode.GetCurrentControllerMode());
            }
            finally
            {
                last.SetValue(controllers, keyboard);
            }
            Assert.Empty(Fresh.Exceptions);
        }
    }
}
