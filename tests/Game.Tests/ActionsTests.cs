using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using Cond = ActionObjectCondition;

namespace Game.Tests
{
    public class ActionsTests
    {
        static T Find<T>(string name)
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        static void Seconds(float s)
        {
            EngineLoop.RunFrames((int)(s * 60) + 2);
        }

        static void MouseOver(GameObject go)
        {
            EngineLoop.SetMousePosition(go ? Camera.main.WorldToScreenPoint(go.transform.position) : Vector3.zero);
            EngineLoop.RunFrames(4);
        }

        // Walks by the home node's arrow to the lookout, points at its gate and clicks it.
        static ActionObjectExecutor OpenGate()
        {
            Fresh.Walk("NavNode_Home", "NavNode_Lookout");
            ActionObjectExecutor gate = Find<ActionObjectExecutor>("AOE_Gate");
            Vector3 p = Camera.main.WorldToScreenPoint(gate.transform.position);
            Host.Program.Execute("mouse " + p.x + " " + p.y);
            EngineLoop.RunFrames(4);
            Assert.Equal(1, gate.GetNamedIntVariable("hover"));
            Fresh.ClickAt(p, 3);
            return gate;
        }

        [Fact]
        public void ArrivalRunsThePointOfInterestAndTheClickedGateOpensTheWayHome()
        {
            string data = Fresh.Enter();
            GameObject door = GameObject.Find("Act_Door");
            MetaWorldCamera cam = MetaWorldCamera.Instance();
            ActionObjectExecutor gate = OpenGate();
            Assert.Equal(1, SaveGame.GetInt("arrived", 0));
            float start = Time.time;
            Assert.False(door.activeSelf);
            Assert.True(gate.IsUnlocked());

            // the gate's list starts the meta-world actions
            NavNode path = Find<NavNode>("NavNode_PathA(1)");
            EngineLoop.RunFrames(5);
            Assert.True(CinematicMode.IsActive);
            Assert.True(path.unlocked);
            Assert.Equal(1, SaveGame.GetInt("World1NavNode_PathA(1)", 0));
            Assert.Contains(Object.FindObjectsOfType<PostProcessVolume>(), v => v.priority == 100);
            Assert.Equal("act_cam", cam.GetActiveOverride().parms.overrideID);
            Assert.True(EngineLoop.RunUntil(() => SaveGame.GetInt("meta_step", 0) == 1, 120));
            Assert.True(Time.time - start >= 0.5f);
            Assert.Equal("act_cam2", cam.GetActiveOverride().parms.overrideID);
            Assert.True(EngineLoop.RunUntil(() => Camera.main.transform.localRotation != Quaternion.identity, 120));
            Assert.Null(cam.GetActiveOverride());
            Assert.DoesNotContain(Object.FindObjectsOfType<PostProcessVolume>(), v => v.priority == 100);
            Assert.True(EngineLoop.RunUntil(() => SaveGame.GetInt("meta_done", 0) == 1, 120));
            Assert.True(Time.time - start >= 1.3f);
            Assert.Same(Find<NavNode>("NavNode_Home"), cam.targetNode);
            EngineLoop.RunFrames(40);
            Assert.False(CinematicMode.IsActive);
            Transform arrow = GameObject.Find("NavNode_Home").transform.Find("Arrow_NavNode_PathA(1)");
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("ArrowHighlight") && t.gameObject.activeInHierarchy && t.position == arrow.position);
            Host.Program.Execute("mouse 0 0");
            EngineLoop.RunFrames(4);
            Assert.Equal(0, gate.GetNamedIntVariable("hover"));
            EngineLoop.RunFrames(60);
            Fresh.NoExceptions();

            Fresh.Enter(data);
            Assert.Null(GameObject.Find("Act_Door"));
            Assert.Equal(0, Find<ActionObjectExecutor>("AOE_Gate").GetNamedIntVariable("hover", -1));
            Assert.True(Find<NavNode>("NavNode_PathA(1)").unlocked);
            Fresh.NoExceptions();
        }

        [Fact]
        public void AGemDroppedIntoThePlanterUnlocksTheRewardAndItsRestoreAfterReload()
        {
            string data = Fresh.Enter(null, false, Fresh.GemsCheat);
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("Act_PlanterView").transform.position), 90);
            Assert.True(UIManager.Instance().screen_metaInventory.gameObject.activeSelf);
            Fresh.DragTo(0, Find<GamePiece_Planter>("Act_Planter").childSlots[0].gameObject);
            EngineLoop.RunFrames(10);
            Assert.NotNull(GameObject.Find("Act_Reward"));
            EngineLoop.RunFrames(60);   // the save is written at most twice a second

            Fresh.Enter(data);
            Assert.NotNull(GameObject.Find("Act_Reward"));
            Fresh.NoExceptions();
        }

        [Fact]
        public void StandaloneActionsDoWhatTheirCodeSays()
        {
            Fresh.Enter(null, false, () => SaveGame.SetInt("World1NavNode_PathA(1)", 1));   // a save where the gate has opened the way
            ActionObjectExecutor all = Find<ActionObjectExecutor>("AOE_Actions");
            GameObject lamp = GameObject.Find("Act_Lamp"), junk = GameObject.Find("Act_Junk");
            Renderer cube = Find<Renderer>("Act_Cube");
            Material before = cube.sharedMaterials[0];
            Color ambient = RenderSettings.ambientLight;
            Fresh.Walk("NavNode_Home", "NavNode_PathA(1)", 1);
            Assert.True(EngineLoop.RunUntil(() => !lamp.activeSelf, 200));
            float start = Time.time;
            Assert.True(EngineLoop.RunUntil(() => junk == null, 120));
            Assert.True(Time.time - start >= 0.5f);
            GameObject spawned = (GameObject)all.GetNamedParameter("spawned");
            Assert.Equal(new Vector3(5, 0, 0), spawned.transform.position);
            Assert.False(lamp.activeSelf);
            Assert.True(Find<Animator>("Act_Anim").GetBool("go"));
            Assert.NotSame(before, cube.sharedMaterials[0]);
            Assert.Equal(5, SaveGame.GetInt("act_key", 0));
            Assert.Equal(3, all.GetNamedIntVariable("act_var"));
            Assert.True(GlobalSceneState.GetInstance().IsTutorial());

            Assert.True(EngineLoop.RunUntil(() => UIManager.Instance().CurrentPlayerMessage == "act_message", 60));
            Assert.Equal(1, SaveGame.GetInt("act_nested", 0));
            Assert.True(all.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(1, SaveGame.GetInt("act_item", 0));
            Assert.True(GardenGame.Instance().metaInventory.HasAtLeastOne(GardenGame.Instance().defaultGameDef.mPlantPrefabs[0].pieceDefinition));
            Assert.Equal(1, EvergardenStats.GetStat("ACT_ACH", EvergardenStats.StatType.CUMULATIVE));
            Assert.True(EngineLoop.RunUntil(() => RenderSettings.ambientLight == Color.red, 60));
            Assert.Empty(UIManager.Instance().CurrentPlayerMessage);
            Assert.True(EngineLoop.RunUntil(() => SaveGame.GetInt("act_done", 0) == 1, 120));
            Assert.True(Time.time - start >= 2f);
            Assert.False(GlobalSceneState.GetInstance().IsTutorial());
            Assert.Equal(ambient, RenderSettings.ambientLight);
            Assert.True(EngineLoop.RunUntil(() => !GameLoader.Instance().FinishedLoading(), 5));
            Assert.True(EngineLoop.RunUntil(() => GameLoader.Instance().FinishedLoading(), 120));
            EngineLoop.RunFrames(60);
            Fresh.NoExceptions();
        }

        [Fact]
        public void BoardActionsStartTheRoundAndAddTurnsAndItems()
        {
            Fresh.Enter(Fresh.PastTutorial());
            Fresh.WalkToBoard();
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("AOE_Board").transform.position));
            Assert.True(EngineLoop.RunUntil(() => SaveGame.GetInt("board_done", 0) == 1, 300));
            BoardHandler board = BoardHandler.Instance();
            Assert.Equal(GardenGame.Instance().defaultGameDef.turnsPerGame + 3, board.GetTurnsLeft());
            Assert.True(board.inventory.HasAtLeastOne(GardenGame.Instance().defaultGameDef.mPlantPrefabs[0].pieceDefinition));
            Assert.NotNull(Find<ActionObjectExecutor>("AOE_Board").GetNamedParameter("roundBud"));
            Fresh.NoExceptions();
        }

        [Fact]
        public void ANewSavesFirstArrivalAtTheBoardPlaysTheTutorialUntilASownSeedGrows()
        {
            string data = Fresh.Enter();
            Fresh.WalkToBoard();
            BoardHandler board = BoardHandler.Instance();
            Assert.True(GlobalSceneState.GetInstance().IsTutorial());
            Assert.Equal(-1, board.GetTurnsLeft());
            Assert.True(Host.Program.Click("BTN_PowerupPlay"));
            EngineLoop.RunFrames(5);
            GamePiece[] around = new GamePiece[6];
            GamePiece plant = null, dirt = null;
            board.grid.IterateGridGamePieces(HexGrid.PieceFilter.EVERYTHING, p =>
            {
                board.grid.GetAdjacentPieces(p.gridLocation, around);
                if (!dirt && p is GamePiece_Plant && Fresh.ScreenOf(p) != null)
                {
                    plant = p;
                    dirt = around.FirstOrDefault(n => n && n.mType == PieceType.Empty && Fresh.ScreenOf(n) != null);
                }
            });
            Fresh.ClickAt(Fresh.ScreenOf(plant).Value, 2);
            Fresh.ClickAt(Fresh.ScreenOf(dirt).Value, 5);
            Assert.True(Host.Program.Click("BTN_Grow"));
            Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.GameOver, 120));
            Assert.False(GlobalSceneState.GetInstance().IsTutorial());
            Assert.Equal(1, SaveGame.GetInt("finishedTutorial", 0));
            Assert.True(Host.Program.Click("BTN_GameOverOK"));
            EngineLoop.RunFrames(60);
            Fresh.NoExceptions();

            // neither that save nor one that Skip Tutorial wrote meets it again
            foreach (string saved in new[] { data, Fresh.PastTutorial() })
            {
                Fresh.Enter(saved);
                Fresh.WalkToBoard();
                Assert.False(BoardHandler.Instance());
                Assert.True(GameObject.Find("GameBoard").GetComponent<PointOfInterest_GameBoard>().playButton.activeSelf);
            }
            Fresh.NoExceptions();
        }

        // Walks to the board, starts a round by its play button, takes no powerup and leaves it.
        static void PlayAndLeaveRound()
        {
            Fresh.PlayRound();
            Assert.True(Host.Program.Click("BTN_Back"));
        }

        [Fact]
        public void LeavingARoundShowsTheOverlaysOneAfterTheOtherUntilEachIsClosed()
        {
            Fresh.Enter(Fresh.PastTutorial());
            PlayAndLeaveRound();
            EngineLoop.RunFrames(10);
            Assert.Equal(0, SaveGame.GetInt("overlay_done", 0));
            Assert.True(Host.Program.Click("BTN_CloseUnlock"));
            EngineLoop.RunFrames(5);
            Assert.Equal(1, SaveGame.GetInt("overlay_done", 0));
            Assert.True(Host.Program.Click("BTN_CloseText"));
            EngineLoop.RunFrames(5);
            Assert.Equal(2, SaveGame.GetInt("overlay_done", 0));
            Fresh.NoExceptions();
        }

        [Fact]
        public void GameplayEventsRunThePieceLinksWithThePieceAsTarget()
        {
            Fresh.Enter(Fresh.PastTutorial());
            GamePiece piece = Find<GamePiece>("Act_Piece");
            PlayAndLeaveRound();
            EngineLoop.RunFrames(3);
            GameObject bud = (GameObject)piece.GetNamedParameter("bud");
            Assert.True(bud.activeSelf);
            Assert.Equal(1, piece.GetNamedIntVariable("bloomed"));
            Assert.True(piece.IsRunningActionObject());
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "ActBloom");

            Seconds(1);
            Assert.False(bud.activeSelf);
            Assert.False(piece.IsRunningActionObject());
            Fresh.CloseRoundEndOverlays();
            Assert.True(GameObject.Find("GameBoard").GetComponent<PointOfInterest_GameBoard>().playButton.activeSelf);
            Fresh.NoExceptions();
        }

        [Fact]
        public void GuideCreatureLooksAtTheTargetAndShowsItsThoughtBubble()
        {
            Fresh.Enter();
            GuideCreature guide = Find<GuideCreature>("Act_Creature");
            HeadLookController look = guide.GetComponent<HeadLookController>();
            Transform head = guide.transform.Find("Neck/Head");
            Vector3 target = GameObject.Find("Act_LookAt").transform.position;
            Fresh.Walk("NavNode_Home", "NavNode_Lookout", 20);
            System.Action inView = () =>
            {
                Vector3 seen = Camera.main.WorldToViewportPoint(guide.transform.position);
                Assert.True(seen.x > 0 && seen.x < 1 && seen.y > 0 && seen.y < 1 && seen.z > 0, seen + " from " + Camera.main.transform.position);
            };
            inView();
            Assert.True(guide.IsUnlocked());
            Assert.True(look.enabled);
            Assert.Equal(target, look.target);
            Assert.True(Vector3.Dot(head.forward, (target - head.position).normalized) > 0.9f);
            Assert.True(ThoughtBubble.Instance().gameObject.activeSelf);

            Seconds(1);
            Assert.True(ThoughtBubble.Instance() == null);
            Seconds(0.5f);
            Assert.False(look.enabled);
            Assert.Equal(Vector3.forward, head.forward);
            inView();
            Fresh.NoExceptions();
        }

        [Fact]
        public void DebugMenuListsTheExecutorsAndRunsTheOneClicked()
        {
            Fresh.Enter(null, true);
            Host.Program.Execute("LeftShift+A");
            EngineLoop.RunFrames(2);
            Assert.Contains(EngineLoop.GuiControls, c => c.Key == "AOE_Gate");
            Fresh.ClickGui("AOE_Arrive");
            EngineLoop.RunFrames(1);
            Assert.Equal(1, SaveGame.GetInt("arrived", 0));
            Assert.Null(Object.FindObjectOfType<AOLDebugManager>());
            Fresh.NoExceptions();
        }
    
        // The daily mosaic, solved by the debug cheat, unlocks its reward's executor; resetting it relocks that.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OnlyAnExecutorSavedAsRunReplaysAfterReload(bool relock)
        {
            string data = Fresh.Enter(null, true);
            Fresh.ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find("MosaicView").transform.position), 90);
            Host.Program.Execute("S");
            EngineLoop.RunFrames(10);
            Assert.NotNull(GameObject.Find("MosaicReward"));
            if (relock)
            {
                Host.Program.Execute("LeftAlt+D");
                EngineLoop.RunFrames(2);
                Fresh.ClickGui("Reset Daily Challenge");
            }
            EngineLoop.RunFrames(60);
            Fresh.Enter(data, true);
            Assert.Equal(!relock, GameObject.Find("MosaicReward") != null);
            Fresh.NoExceptions();
        }

        [Theory]
        [InlineData(Cond.VariableType.SaveKey, "k", "3", Cond.CompareType.Equals, true)]
        [InlineData(Cond.VariableType.SaveKey, "k", "4", Cond.CompareType.LessThan, true)]
        [InlineData(Cond.VariableType.SaveKey, "k", "3", Cond.CompareType.NotEqualTo, false)]
        [InlineData(Cond.VariableType.SaveKey, "v", "3", Cond.CompareType.Equals, false)]
        [InlineData(Cond.VariableType.ObjectVar, "v", "k", Cond.CompareType.Equals, true)]
        [InlineData(Cond.VariableType.ObjectVar, "unset", "0", Cond.CompareType.MoreThanOrEqualTo, true)]
        public void ConditionsCompareLiteralsObjectVariablesAndSaveKeys(Cond.VariableType type, string value1, string value2, Cond.CompareType compare, bool expected)
        {
            Fresh.Launch();
            SaveGame.SetInt("k", 3);
            ScriptObjectBase obj = new GameObject("Obj").AddComponent<ScriptObjectBase>();
            obj.SetNamedIntVariable("v", 3);
            Cond condition = new Cond { type = type, value1 = value1, value2 = value2, compareType = compare };
            Assert.Equal(expected, ActionObjectEngine.CheckConditions(new[] { condition }, obj));
            Assert.False(ActionObjectEngine.CheckConditions(new[] { condition, new Cond { value1 = "1", value2 = "2" } }, obj));
            Fresh.NoExceptions();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AsynchronousActionsAndLinksAreNotAwaited(bool async)
        {
            Fresh.Launch();
            ScriptObjectBase obj = new GameObject("Obj").AddComponent<ScriptObjectBase>();
            ActionObjectList list = ScriptableObject.CreateInstance<ActionObjectList>();
            AO_Delay delay = ScriptableObject.CreateInstance<AO_Delay>();
            delay.delayTime = 1;
            delay.runAsyncronously = async;
            AO_SetSaveKeyValue set = ScriptableObject.CreateInstance<AO_SetSaveKeyValue>();
            set.keyName = "after";
            set.intValue = 1;
            list.actions.AddRange(new ActionObject[] { delay, set });
            GameplayEventActionLink[] links = { new GameplayEventActionLink { type = GameplayEventType.Spawned, AOL = list, runAsyncronously = async } };

            Coroutine run = ActionObjectEngine.Instance().ExecuteAOLForGameplayEvent(GameplayEventType.Spawned, links, obj, null);
            Assert.Equal(async, run == null);
            EngineLoop.RunFrames(5);
            Assert.Equal(async ? 1 : 0, SaveGame.GetInt("after", 0));
            Seconds(1);
            Assert.Equal(1, SaveGame.GetInt("after", 0));
            Fresh.NoExceptions();
        }

        [Fact]
        public void AnIntegerOnlyAnimationTriggerSetsItAndAnAngleLerpTurnsByTheOffsetOnce()
        {
            Fresh.Launch();
            ScriptObjectBase obj = new GameObject("Obj").AddComponent<ScriptObjectBase>();
            Animator anim = obj.gameObject.AddComponent<Animator>();
            AO_AnimationTrigger trigger = ScriptableObject.CreateInstance<AO_AnimationTrigger>();
            trigger.targetParameterName = "";
            trigger.integerName = "n";
            trigger.integerValue = 2;
            AO_MoveObject turn = ScriptableObject.CreateInstance<AO_MoveObject>();
            turn.moveObjectParameterName = turn.targetObjectParameterName = "";
            turn.doRotation = true;
            turn.rotationType = AO_MoveObject.RotationInterpolationType.IndividualAngleLerp;
            turn.targetOffsetRotation = new Vector3(0, 30, 0);
            ActionObjectList list = ScriptableObject.CreateInstance<ActionObjectList>();
            list.actions.AddRange(new ActionObject[] { trigger, turn });
            ActionObjectEngine.Instance().ExecuteAOL(list, obj);
            Seconds(1);
            Assert.Equal(2, anim.GetInteger("n"));
            Assert.Equal(30f, obj.transform.rotation.eulerAngles.y, 3);
            Fresh.NoExceptions();
        }

        [Fact]
        public void MoodOverridesLayerByPriorityAndExpireAfterTheirTime()
        {
            Fresh.Launch();
            Color start = RenderSettings.ambientLight;
            Light light = new GameObject("Light").AddComponent<Light>();
            MoodManager.GlobalMoodSettings high = new MoodManager.GlobalMoodSettings { overrideID = "high", priority = 2, ambientColor = Color.blue, blendInTime = 0, blendOutTime = 1, duration = 0.5f };
            high.perLightSettings = new List<MoodManager.PerLightMoodSettings> { new MoodManager.PerLightMoodSettings { color = Color.green, intensity = 3 } };
            MoodManager.GlobalMoodSettings low = new MoodManager.GlobalMoodSettings { overrideID = "low", priority = 1, ambientColor = Color.red, blendInTime = 0.5f, blendOutTime = 0 };
            MoodManager.GlobalMoodOverrideInstance hi = MoodManager.Instance().AddMoodOverride(high, new List<Light> { light });
            MoodManager.GlobalMoodOverrideInstance lo = MoodManager.Instance().AddMoodOverride(low, null);
            Assert.True(RenderSettings.ambientLight == Color.blue);
            Assert.True(light.color == Color.green && light.intensity == 3);

            Seconds(1);
            Color mid = RenderSettings.ambientLight;
            Assert.True(mid.r > 0.1f && mid.b > 0.1f);
            Seconds(0.5f);
            Assert.True(hi.overrideTimeLeft <= 0);
            Assert.True(RenderSettings.ambientLight == Color.red);
            Assert.True(light.color == Color.white && light.intensity == 1);

            MoodManager.Instance().EndMoodOverride("low");
            EngineLoop.Step();
            Assert.True(lo.overrideTimeLeft <= 0);
            Assert.True(RenderSettings.ambientLight == start);
            Fresh.NoExceptions();
        }

        [Fact]
        public void AnUnlockedGuideWithoutAHeadLookControllerTakesALookOverride()
        {
            Fresh.Launch();
            GuideCreature guide = new GameObject("Guide").AddComponent<GuideCreature>();
            EngineLoop.Step();
            guide.AOMSG_Unlock();
            guide.AddHeadLookOverride(new GameObject("A").transform, 1, 0, Vector3.zero);
            EngineLoop.RunFrames(2);
            Fresh.NoExceptions();
        }

        [Fact]
        public void HeadLookFollowsTheFirstPriorityAndBlendsOutAfterItsTime()
        {
            Fresh.Enter();
            GuideCreature guide = Find<GuideCreature>("Act_Creature");
            HeadLookController look = guide.GetComponent<HeadLookController>();
            Fresh.Walk("NavNode_Home", "NavNode_Lookout", 20);    // the guide's actions unlock it; its own look ends after 1.5 s
            Seconds(1.5f);
            Transform a = new GameObject("A").transform, b = new GameObject("B").transform, gone = new GameObject("Gone").transform;
            a.position = Vector3.right;
            guide.AddHeadLookOverride(a, 1, 2, Vector3.zero);
            guide.AddHeadLookOverride(b, 0.5f, 1, Vector3.up);
            guide.AddHeadLookOverride(gone, 5, 0, Vector3.zero);
            Object.Destroy(gone.gameObject);
            EngineLoop.RunFrames(2);
            Assert.Equal(Vector3.up, look.target);

            Seconds(0.5f);
            Assert.Equal(Vector3.right, look.target);
            Seconds(0.5f);
            Assert.True(look.enabled && look.effect > 0 && look.effect < 1);
            Seconds(0.5f);
            Assert.False(look.enabled);
            Fresh.NoExceptions();
        }
    }
}
