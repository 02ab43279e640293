// Starts the game as the host does, in a fresh data folder, with the game's statics as a new process has them.
using System;
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Fresh
    {
        // What the game logged as an exception since the last Boot (the engine logs them and goes on, as Unity does).
        public static readonly System.Collections.Generic.List<string> Exceptions = new System.Collections.Generic.List<string>();

        static Fresh()
        {
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    Exceptions.Add(message + "\n" + stack);
                }
            };
        }

        // Test code alone may make the Steam stand-in answer "owned".
        public static void SetOwned(bool owned)
        {
            typeof(SteamApps).GetField("s_subscribed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, owned);
        }

        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Boots "Entry" on a clean engine; the data folder survives, as a disk does between runs.
        public static void Boot(string dataFolder, bool owned)
        {
            SteamAPI.Shutdown();
            EngineLoop.Reset();
            Exceptions.Clear();
            foreach (Type t in typeof(GameLoader).Assembly.GetTypes())
            {
                ResetStatics(t);
            }
            EngineLoop.Configure(dataFolder, false);
            SetOwned(owned);
            Host.Content.Register();
            EngineLoop.Boot("Entry", typeof(GameLoader).Assembly);
        }

        public static void NoExceptions()
        {
            Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n----\n", Exceptions.GetRange(0, Math.Min(3, Exceptions.Count))));
        }

        // Boots (as a debug build if asked) to the launch screen, in a new data folder unless one is given.
        public static string Launch(string data = null, bool debugBuild = false)
        {
            data = data ?? NewDataFolder();
            Boot(data, true);
            EngineLoop.Configure(data, debugBuild);
            Xunit.Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance() != null && GardenGame.Instance().mGameState == GameState.LaunchScreen, 60));
            return data;
        }

        // Walks into World1 with the launch screen's Play (after setting up the save, if asked).
        public static string Enter(string data = null, bool debugBuild = false, Action saved = null)
        {
            data = Launch(data, debugBuild);
            saved?.Invoke();
            Xunit.Assert.True(Host.Program.Click("BTN_Play"));
            Xunit.Assert.True(EngineLoop.RunUntil(() => GameLoader.Instance().FinishedLoading(), 300));
            EngineLoop.RunFrames(40);
            return data;
        }

        // Boots a debug build in a new data folder and plays by its Skip Tutorial: a save past the tutorial, in World1.
        public static string PastTutorial()
        {
            string data = Launch(null, true);
            Host.Program.Execute("click BTN_SkipTutorial");
            Xunit.Assert.True(EngineLoop.RunUntil(() => GardenGame.Instance().mGameState == GameState.Meta && GameLoader.Instance().FinishedLoading(), 400));
            return data;
        }

        // Clicks the arrow from one node to another and lets the camera travel.
        public static void Walk(string from, string to, int frames = 130)
        {
            ClickAt(Camera.main.WorldToScreenPoint(GameObject.Find(from).transform.Find("Arrow_" + to).position), frames);
        }

        // Clicks the home node's arrow to the board and lets the camera travel there.
        public static void WalkToBoard()
        {
            Walk("NavNode_Home", "NavNode_Board");
        }

        // From home, walks to the board and presses its play button: the round waits in the powerup screen.
        public static BoardHandler StartRound()
        {
            WalkToBoard();
            Xunit.Assert.True(Host.Program.Click("BTN_PlayBoard"));
            EngineLoop.RunFrames(150);
            return BoardHandler.Instance();
        }

        // Starts a round and takes no powerup.
        public static BoardHandler PlayRound()
        {
            BoardHandler board = StartRound();
            Xunit.Assert.True(Host.Program.Click("BTN_PowerupPlay"));
            EngineLoop.RunFrames(5);
            return board;
        }

        // Moves the mouse to a screen point, then presses and releases the left button there, a frame each.
        public static void ClickAt(Vector3 screenPoint, int framesAfter = 1)
        {
            EngineLoop.SetMousePosition(screenPoint);
            EngineLoop.Step();
            EngineLoop.SetMouseButton(0, true);
            EngineLoop.Step();
            EngineLoop.SetMouseButton(0, false);
            EngineLoop.RunFrames(framesAfter);
        }

        // Presses the left button at one screen point, moves to another and lets go there.
        public static void Drag(Vector3 from, Vector3 to)
        {
            Host.Program.Execute("mouse " + from.x + " " + from.y);
            Host.Program.Execute("press");
            EngineLoop.RunFrames(2);
            Host.Program.Execute("mouse " + to.x + " " + to.y);
            EngineLoop.RunFrames(3);
            Host.Program.Execute("release");
            EngineLoop.RunFrames(3);
        }

        // Drags the meta inventory's item at index onto a world object and lets go there.
        public static void DragTo(int index, GameObject target)
        {
            Drag(GameObject.Find("MetaInventory").transform.GetChild(index).position, Camera.main.WorldToScreenPoint(target.transform.position));
        }

        // LeftAlt+digit in a debug build: the cheat item of that index into the inventory in use.
        public static void Cheat(int index)
        {
            Host.Program.Execute("LeftAlt+Alpha" + index);
            EngineLoop.Step();
            Host.Program.Execute("LeftAlt");
            EngineLoop.RunFrames(60);
        }

        // The launch screen's gems cheat: its four buttons in order.
        public static void GemsCheat()
        {
            for (int i = 0; i < 4; i++)
            {
                Host.Program.Execute("click BTN_Gems" + i);
            }
        }

        // Where the piece shows on screen, if the pointer there reaches it (the top of what the ray hits, as WorldInteraction takes it).
        public static Vector3? ScreenOf(GamePiece piece)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(piece.transform.position);
            RaycastHit hit;
            GamePiece top = Physics.Raycast(Camera.main.ScreenPointToRay(p), out hit, 50f) ? hit.transform.GetComponent<GamePiece>() : null;
            while (top && top.StackedGamePiece())
            {
                top = top.StackedGamePiece();
            }
            return top == piece ? new Vector3(p.x, p.y, 0) : (Vector3?)null;
        }

        // Closes the board's end-of-round overlays (the unlock, then the text) and lets the world settle.
        public static void CloseRoundEndOverlays()
        {
            Xunit.Assert.True(Host.Program.Click("BTN_CloseUnlock"));
            EngineLoop.RunFrames(5);
            Xunit.Assert.True(Host.Program.Click("BTN_CloseText"));
            EngineLoop.RunFrames(60);
        }

        // Clicks the IMGUI control (laid out last frame) whose text starts so.
        public static void ClickGui(string start)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, Rect> c in EngineLoop.GuiControls)
            {
                if (c.Key.StartsWith(start))
                {
                    EngineLoop.SetMousePosition(c.Value.center);
                    EngineLoop.SetMouseButton(0, true);
                    EngineLoop.Step();
                    EngineLoop.SetMouseButton(0, false);
                    EngineLoop.RunFrames(2);
                    return;
                }
            }
            throw new InvalidOperationException("No IMGUI control " + start);
        }

        static void ResetStatics(Type t)
        {
            if (t.ContainsGenericParameters)
            {
                return;
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, null);
                }
            }
            if (t.TypeInitializer != null)
            {
                // Reflection's Invoke no longer re-runs a type initializer; a call from IL does.
                System.Reflection.Emit.DynamicMethod rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                System.Reflection.Emit.ILGenerator il = rerun.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }
}
