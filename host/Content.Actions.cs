// The scripted actions' part of World1: executors with their action lists (built in code, as the editor's assets
// would be), the objects the actions act on, a piece with gameplay-event links and the guide creature.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Content
    {
        static T Act<T>(Action<T> set = null) where T : ActionObject
        {
            T action = ScriptableObject.CreateInstance<T>();
            if (set != null)
            {
                set(action);
            }
            return action;
        }

        static ActionObjectList Aol(string name, params ActionObject[] actions)
        {
            ActionObjectList list = ScriptableObject.CreateInstance<ActionObjectList>();
            list.name = name;
            list.actions.AddRange(actions);
            return list;
        }

        // A list with its static parameters, given as name, object, name, object...
        static ActionListParameterPair Pair(ActionObjectList list, params object[] parms)
        {
            ActionObjectParameter[] p = new ActionObjectParameter[parms.Length / 2];
            for (int i = 0; i < p.Length; i++)
            {
                p[i] = new ActionObjectParameter { name = (string)parms[2 * i], parm = (Object)parms[2 * i + 1] };
            }
            return new ActionListParameterPair { actionList = list, optionalParameters = p };
        }

        static ActionObjectExecutor Executor(string name, params ActionListParameterPair[] sequence)
        {
            ActionObjectExecutor executor = new GameObject(name).AddComponent<ActionObjectExecutor>();
            executor.actionListSequence = sequence;
            executor.conditions = new ActionObjectCondition[0];
            executor.eventTriggers = new ActionObjectExecutor.EventTrigger[0];
            return executor;
        }

        static ActionObject SaveKey(string key, int value, ActionObjectCondition.VariableType type = ActionObjectCondition.VariableType.SaveKey)
        {
            return Act<AO_SetSaveKeyValue>(a => { a.keyName = key; a.intValue = value; a.type = type; });
        }

        static ActionObjectExecutor.EventTrigger Trigger(GameplayEventType type, ActionObjectList list)
        {
            return new ActionObjectExecutor.EventTrigger { eventType = type, aols = new[] { Pair(list) } };
        }

        static partial void World1_Actions()
        {
            // A clickable gate in view of the lookout node, opened by its click script while its conditions hold;
            // opening it starts the meta-world actions.
            GameObject door = new GameObject("Act_Door");
            ActionObjectExecutor gate = Executor("AOE_Gate", Pair(Aol("OpenGate", Act<AO_ActivateDeactivate>(a => a.targetParameterName = "door"), Act<AO_TriggerAOLExecutor>(a => a.executorObjectName = "AOE_Meta")), "door", door));
            gate.transform.position = new Vector3(30, 2, 15);
            gate.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            gate.conditions = new[]
            {
                new ActionObjectCondition { type = ActionObjectCondition.VariableType.SaveKey, value1 = "gateKey", value2 = "1" },
                new ActionObjectCondition { type = ActionObjectCondition.VariableType.ObjectVar, value1 = "hover", value2 = "1" },
            };
            gate.eventTriggers = new[]
            {
                Trigger(GameplayEventType.OnMouseClick, Aol("ClickGate", SaveKey("gateKey", 1), Act<AO_TriggerAOLExecutor>(a => a.executorObjectName = "AOE_Gate"))),
                Trigger(GameplayEventType.OnMouseEnter, Aol("HoverGate", SaveKey("hover", 1, ActionObjectCondition.VariableType.ObjectVar))),
                Trigger(GameplayEventType.OnMouseExit, Aol("LeaveGate", SaveKey("hover", 0, ActionObjectCondition.VariableType.ObjectVar))),
            };

            // The lookout's point of interest runs its arrival executor; a red gem in a planter by the home node unlocks
            // the reward, and the unlock forces its executor's restore.
            ActionObjectExecutor arrive = Executor("AOE_Arrive", Pair(Aol("Arrive", SaveKey("arrived", 1))));
            PointOfInterest poi = new GameObject("Act_POI").AddComponent<PointOfInterest>();
            poi.cameraArrivalAOL = arrive;
            GameObject.Find("NavNode_Lookout").GetComponent<NavNode>().pointOfInterest = poi;
            GameObject reward = Inactive("Act_Reward", null);
            ActionObjectExecutor unlocked = Executor("AOE_Unlocked", Pair(Aol("Reward", Act<AO_ActivateDeactivate>(a => { a.targetParameterName = "reward"; a.activeState = true; })), "reward", reward));
            GameObject planter = Planter("Act_Planter", new Vector3(-3, 1, 22), new[] { Vector3.zero }, new[] { PieceType.Meta_GemRed });
            PlanterCollectionUnlock unlock = new GameObject("Act_Unlock").AddComponent<PlanterCollectionUnlock>();
            unlock.planters = new[] { planter.GetComponent<GamePiece_Planter>() };
            unlock.aolSequencePerPlanter = new ActionListParameterPair[0];
            unlock.targetAOLExecutor = unlocked;
            View("Act_PlanterView", planter, unlock);
            planter.SetActive(true);

            // The actions that stand alone, in one list, run on arrival at the node that the gate opens.
            GameObject lamp = new GameObject("Act_Lamp");
            GameObject anim = new GameObject("Act_Anim");
            anim.AddComponent<Animator>();
            GameObject cube = new GameObject("Act_Cube");
            cube.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
            GameObject marker = new GameObject("Act_Marker");
            marker.transform.position = new Vector3(5, 0, 0);
            GameObject junk = new GameObject("Act_Junk");
            GameObject bud = EngineLoop.BuildAsset(() => new GameObject("Act_Bud"));
            GamePieceDefinition item = ScriptableObject.CreateInstance<GamePieceDefinition>();
            item.name = "Act_Item";
            item.unlockSaveKey = "act_item";
            GamePieceDefinition seed = GardenGame.Instance().defaultGameDef.mPlantPrefabs[0].pieceDefinition;
            MoodManager.GlobalMoodSettings mood = new MoodManager.GlobalMoodSettings { overrideID = "act_mood", ambientColor = Color.red, blendInTime = 0, blendOutTime = 0 };
            ActionObjectExecutor all = Executor("AOE_Actions", Pair(Aol("All",
                Act<AO_ActivateDeactivate>(a => a.targetParameterName = "lamp"),
                Act<AO_AnimationTrigger>(a => { a.targetParameterName = "anim"; a.triggerName = "go"; }),
                Act<AO_SwapMaterial>(a => { a.targetParameter = "cube"; a.newMaterial = new Material(Shader.Find("Standard")); }),
                SaveKey("act_key", 5),
                SaveKey("act_var", 3, ActionObjectCondition.VariableType.ObjectVar),
                Act<AO_SetIsTutorial>(a => a.mIsTutorial = true),
                Act<AO_SpawnObject>(a => { a.spawnPrefab = bud; a.targetParameter = "cube"; a.spawnedObjectParameterName = "spawned"; a.lifeTime = 0; }),
                Act<AO_MoveObject>(a => { a.moveObjectParameterName = "spawned"; a.targetObjectParameterName = "marker"; a.moveTime = 0.5f; }),
                Act<AO_DestroyObject>(a => a.targetParameterName = "junk"),
                Act<AO_ExecuteAOL>(a => a.aol = Aol("Nested", SaveKey("act_nested", 1))),
                Act<AO_PlaySound>(a => { a.clip = Clip("ActSound"); a.runAsyncronously = true; }),
                Act<AO_UnlockItem>(a => { a.itemDef = item; a.addToPowerupInventory = false; }),
                Act<AO_SpawnInventoryItem>(a => { a.itemDefinition = seed; a.targetParameter = "cube"; }),
                Act<AO_UnlockAchievement>(a => a.achievementName = "ACT_ACH"),
                Act<AO_TextDisplay>(a => { a.localized = "act_message"; a.displayTime = 0.5f; }),
                Act<AO_AmbientAndPostOverride>(a => { a.parameters = mood; a.runAsyncronously = true; }),
                Act<AO_Delay>(a => a.delayTime = 1),
                Act<AO_AmbientAndPostOverride_End>(a => a.overrideID = "act_mood"),
                Act<AO_SetIsTutorial>(),
                SaveKey("act_done", 1),
                Act<AO_LoadScene>(a => a.sceneName = "World1")),
                "lamp", lamp, "anim", anim, "cube", cube, "marker", marker, "junk", junk));
            all.gameObject.AddComponent<AudioSource>();
            NavNode path = GameObject.Find("NavNode_PathA(1)").GetComponent<NavNode>();
            path.pointOfInterest = path.gameObject.AddComponent<PointOfInterest>();
            path.pointOfInterest.cameraArrivalAOL = all;

            // A piece on the world grid whose definition links the end of a board round to lists: the bloom runs
            // unawaited and holds the piece busy, the wilt a second later lets it go.
            GamePieceDefinition def = ScriptableObject.CreateInstance<GamePieceDefinition>();
            def.eventActions = new[]
            {
                new GameplayEventActionLink { type = GameplayEventType.GameRoundFinished, runAsyncronously = true, AOL = Aol("Bloom",
                    Act<AO_SpawnObject>(a => { a.spawnPrefab = bud; a.targetParameter = ""; a.spawnedObjectParameterName = "bud"; a.lifeTime = 0; }),
                    SaveKey("bloomed", 1, ActionObjectCondition.VariableType.ObjectVar),
                    Act<AO_PlaySound>(a => { a.clip = Clip("ActBloom"); a.runAsyncronously = true; }),
                    Act<AO_GamePieceActionCount>()) },
                new GameplayEventActionLink { type = GameplayEventType.GameRoundFinished, AOL = Aol("Wilt",
                    Act<AO_Delay>(a => a.delayTime = 1),
                    Act<AO_ActivateDeactivate>(a => a.targetParameterName = "bud"),
                    Act<AO_GamePieceActionCount>(a => a.incrementOrDecrement = AO_GamePieceActionCount.ActionType.Decrement)) },
            };
            HexGrid world = Object.FindObjectOfType<HexGrid>();
            GamePiece piece = Inactive("Act_Piece", world.gameObject).AddComponent<GamePiece>();
            piece.pieceDefinition = def;
            piece.gridLocation = GridUtilities.PositionToAxial(new Vector3(20, 0, 30), GridUtilities.GRID_RADIUS);
            piece.transform.position = world.CalculateObjectWorldPosForGridPosition(piece.gridLocation);
            piece.gameObject.SetActive(true);

            // The guide creature, in view on the way to the lookout and from it, its head on a neck, and a thought
            // bubble to show as the camera approaches the lookout.
            GameObject creature = new GameObject("Act_Creature");
            creature.transform.position = new Vector3(16, 0, 20);
            GameObject neck = Child("Neck", creature);
            GameObject head = Child("Head", neck);
            head.transform.localPosition = new Vector3(0, 1, 0);
            HeadLookController look = creature.AddComponent<HeadLookController>();
            look.segments = new[] { new BendingSegment { firstTransform = neck.transform, lastTransform = head.transform, bendingMultiplier = 1, maxAngleDifference = 180, responsiveness = 60 } };
            GuideCreature guide = creature.AddComponent<GuideCreature>();
            guide.thoughtBubblePrefab = EngineLoop.BuildAsset(() =>
            {
                GameObject bubble = new GameObject("Act_ThoughtBubble");
                ThoughtBubble tb = bubble.AddComponent<ThoughtBubble>();
                tb.bubbleChildren = new[] { Child("Bubble", bubble).transform };
                tb.mainChild = Child("Main", bubble).transform;
                tb.textRenderer = Child("Text", bubble).AddComponent<TextMesh>();
                tb.textRenderer.gameObject.AddComponent<MeshRenderer>();
                tb.textureRenderer = Child("Texture", bubble);
                return bubble;
            });
            GameObject lookAt = new GameObject("Act_LookAt");
            lookAt.transform.position = new Vector3(26, 1, 20);
            GameObject hintCamera = Inactive("Act_HintCamera", null);
            hintCamera.AddComponent<Camera>();
            poi.cameraApproachAOL = Executor("AOE_Guide", Pair(Aol("Guide",
                Act<AO_SendMessage>(a => { a.targetParameterName = "creature"; a.functionName = "AOMSG_Unlock"; }),
                Act<AO_ThoughtBubble>(),
                Act<AO_HeadLook>(a => { a.targetParameterName = "lookAt"; a.overrideTime = 1; }),
                Act<AO_ThoughtBubbleEnd>()),
                "creature", creature, "lookAt", lookAt, "camera", hintCamera));

            // The actions on the meta-world camera, its nodes and the post-processing: the way to a locked node
            // opens, and the camera goes home, where that way's arrow shows its highlight.
            PostProcessProfile profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.settings.Add(ScriptableObject.CreateInstance<DepthOfField>());
            Executor("AOE_Meta", Pair(Aol("Meta",
                Act<AO_CinematicMode>(),
                Act<AO_UnlockNavNode>(a => a.targetParameterName = "node"),
                Act<AO_PostProcessOverride>(a => { a.profile = profile; a.mTag = "act_pp"; a.runAsyncronously = true; }),
                Act<AO_CameraOverride>(a => { a.targetParameterName = "lookAt"; a.overrideParms = new CameraOverrideParms { overrideTime = 0.5f, overrideID = "act_cam", activateCinematicMode = false }; }),
                Act<AO_CameraOverride>(a => { a.targetParameterName = "lookAt"; a.overrideParms = new CameraOverrideParms { overrideTime = -1, overrideID = "act_cam2", activateCinematicMode = false }; a.runAsyncronously = true; }),
                SaveKey("meta_step", 1),
                Act<AO_Delay>(a => a.delayTime = 0.2f),
                Act<AO_CameraOverrideEnd>(a => a.overrideID = "act_cam2"),
                Act<AO_PostProcessEnd>(a => a.mTag = "act_pp"),
                Act<AO_ScreenFade>(a => a.parms = new ScreenFadeParms { color = Color.black, duration = 0.3f }),
                Act<AO_Screenshake>(a => a.shakeDuration = 0.3f),
                Act<AO_CameraSetNode>(a => a.targetParameterName = "home"),
                Act<AO_CinematicMode>(a => a.setEnabled = false),
                SaveKey("meta_done", 1)),
                "node", GameObject.Find("NavNode_PathA(1)"), "home", GameObject.Find("NavNode_Home"), "lookAt", lookAt));

            // The actions on the board round, run by a click on a sign beside the board, and the overlay screens.
            GameObject gameBoard = GameObject.Find("GameBoard");
            ActionObjectExecutor bonus = Executor("AOE_Board", Pair(Aol("Board",
                Act<AO_StartGame>(a => a.targetParameterName = "board"),
                Act<AO_Delay>(a => a.delayTime = 2.5f),
                Act<AO_AddTurns>(a => a.numTurns = 3),
                Act<AO_SpawnInventoryItem>(a => { a.itemDefinition = seed; a.inventoryType = AO_SpawnInventoryItem.InventoryType.InGame; a.targetParameter = "board"; }),
                Act<AO_SpawnObject>(a => { a.spawnPrefab = bud; a.targetParameter = "board"; a.spawnedObjectParameterName = "roundBud"; a.cleanupOnRoundEnd = true; a.lifeTime = 0; }),
                SaveKey("board_done", 1)),
                "board", gameBoard));
            bonus.transform.position = gameBoard.transform.position + new Vector3(6, 1, 0);
            bonus.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            bonus.eventTriggers = new[] { Trigger(GameplayEventType.OnMouseClick, Aol("ClickBoard", Act<AO_TriggerAOLExecutor>(a => a.executorObjectName = "AOE_Board"))) };
            // leaving a round on the board shows the unlock overlay, then the text overlay
            Executor("AOE_TextOverlay", Pair(Aol("TextOverlay", Act<AO_TextScreenOverlay>(a => a.localized = "act_text"), SaveKey("overlay_done", 2))));
            gameBoard.GetComponent<PointOfInterest_GameBoard>().tempEndGameExecutor = Executor("AOE_UnlockOverlay", Pair(Aol("UnlockOverlay",
                Act<AO_UnlockScreenOverlay>(a => { a.localizedHeader = "act_header"; a.previewprefab = bud; }),
                SaveKey("overlay_done", 1),
                Act<AO_TriggerAOLExecutor>(a => a.executorObjectName = "AOE_TextOverlay"))));

            // The tutorial: until it is finished, arriving at the board starts a round in tutorial mode, where a
            // plant sows only onto the dirt (tagged "tutorial"); a sown seed's growth ends the round, and the takedown
            // leaves tutorial mode before it marks the tutorial finished, as no save is written in tutorial mode.
            ActionObjectCondition[] unfinished = { new ActionObjectCondition { type = ActionObjectCondition.VariableType.SaveKey, value1 = "finishedTutorial", value2 = "0" } };
            ActionObjectExecutor setup = Executor("TutorialSetup_AOE", Pair(Aol("TutorialSetup", Act<AO_SetIsTutorial>(a => a.mIsTutorial = true), Act<AO_StartGame>(a => a.targetParameterName = "board")), "board", gameBoard));
            setup.conditions = unfinished;
            gameBoard.GetComponent<PointOfInterest_GameBoard>().cameraArrivalAOL = setup;
            Executor("TutorialTakedown_AOE", Pair(Aol("TutorialTakedown", Act<AO_SetIsTutorial>(), SaveKey("finishedTutorial", 1))));
            GardenGame.Instance().defaultGameDef.mDirtPrefab.specialTag = "tutorial";
            ActionObjectList end = Aol("EndTutorial", Act<AO_SendMessage>(a => { a.targetParameterName = ""; a.functionName = "AOLMSG_EndTutorial"; }), Act<AO_TriggerAOLExecutor>(a => a.executorObjectName = "TutorialTakedown_AOE"));
            end.conditions = unfinished;
            seed.eventActions = new[] { new GameplayEventActionLink { type = GameplayEventType.CustomEventName, customEventName = "growSeed", AOL = end } };
        }
    }
}
