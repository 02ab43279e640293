// Stand-in for Rewired's runtime (ReInput, Player, Controller): actions read from the keyboard and mouse through UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    public abstract class Controller
    {
        public ControllerType type { get; private set; }
        public string name { get; private set; }

        protected Controller(ControllerType type, string name)
        {
            this.type = type;
            this.name = name;
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, "Keyboard")
        {
        }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, "Mouse")
        {
        }
    }

    public static class ReInput
    {
        static readonly PlayerHelper playerHelper = new PlayerHelper();

        public static bool isReady
        {
            get { return true; }
        }

        public static PlayerHelper players
        {
            get { return playerHelper; }
        }

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            public Player GetPlayer(int playerId)
            {
                Player player;
                if (!byId.TryGetValue(playerId, out player))
                {
                    player = new Player(playerId);
                    byId[playerId] = player;
                }
                return player;
            }
        }
    }

    public class Player
    {
        // One binding: the map category it belongs to, and the keys pushing it positive and negative.
        sealed class Binding
        {
            public string category;
            public KeyCode[] positive;
            public KeyCode[] negative;

            public Binding(string category, KeyCode[] positive, KeyCode[] negative)
            {
                this.category = category;
                this.positive = positive;
                this.negative = negative ?? new KeyCode[0];
            }
        }

        static readonly Dictionary<string, Binding> bindings = new Dictionary<string, Binding>
        {
            { "Submit", new Binding("Default", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space }, null) },
            { "Cancel", new Binding("Default", new[] { KeyCode.Backspace }, null) },
            { "Grow", new Binding("Default", new[] { KeyCode.G }, null) },
            { "Horizontal", new Binding("Default", new[] { KeyCode.RightArrow, KeyCode.D }, new[] { KeyCode.LeftArrow, KeyCode.A }) },
            { "Vertical", new Binding("Default", new[] { KeyCode.UpArrow, KeyCode.W }, new[] { KeyCode.DownArrow, KeyCode.S }) },
            { "CamMoveHorizontal", new Binding("ScreenshotCam", new[] { KeyCode.D }, new[] { KeyCode.A }) },
            { "CamMoveVertical", new Binding("ScreenshotCam", new[] { KeyCode.W }, new[] { KeyCode.S }) },
            { "CamMoveUpDown", new Binding("ScreenshotCam", new[] { KeyCode.E }, new[] { KeyCode.Q }) },
            { "CamLookHorizontal", new Binding("ScreenshotCam", new[] { KeyCode.RightArrow }, new[] { KeyCode.LeftArrow }) },
            { "CamLookVertical", new Binding("ScreenshotCam", new[] { KeyCode.UpArrow }, new[] { KeyCode.DownArrow }) },
            { "CamZoom", new Binding("ScreenshotCam", new[] { KeyCode.Z }, new[] { KeyCode.X }) }
        };

        readonly HashSet<string> enabledCategories = new HashSet<string> { "Default" };
        readonly ControllerHelper controllerHelper;

        internal Player(int id)
        {
            this.id = id;
            controllerHelper = new ControllerHelper(this);
        }

        public int id { get; private set; }

        public ControllerHelper controllers
        {
            get { return controllerHelper; }
        }

        public bool GetButtonDown(string actionName)
        {
            return AnyKey(actionName, true, Input.GetKeyDown);
        }

        public bool GetButtonUp(string actionName)
        {
            return AnyKey(actionName, true, Input.GetKeyUp);
        }

        public float GetAxis(string actionName)
        {
            return GetAxisRaw(actionName);
        }

        public float GetAxisRaw(string actionName)
        {
            float value = 0f;
            if (AnyKey(actionName, true, Input.GetKey))
            {
                value += 1f;
            }
            if (AnyKey(actionName, false, Input.GetKey))
            {
                value -= 1f;
            }
            return value;
        }

        bool AnyKey(string actionName, bool positive, System.Func<KeyCode, bool> test)
        {
            Binding binding;
            if (actionName == null || !bindings.TryGetValue(actionName, out binding) || !enabledCategories.Contains(binding.category))
            {
                return false;
            }
            foreach (KeyCode key in positive ? binding.positive : binding.negative)
            {
                if (test(key))
                {
                    return true;
                }
            }
            return false;
        }

        public sealed class ControllerHelper
        {
            static readonly Controller keyboard = new Keyboard();
            static readonly Controller mouse = new Mouse();
            readonly MapHelper mapHelper;
            Controller lastActive = keyboard;

            internal ControllerHelper(Player player)
            {
                mapHelper = new MapHelper(player);
            }

            public MapHelper maps
            {
                get { return mapHelper; }
            }

            public Controller GetLastActiveController()
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
                {
                    lastActive = mouse;
                }
                else if (Input.anyKeyDown)
                {
                    lastActive = keyboard;
                }
                return lastActive;
            }

            public sealed class MapHelper
            {
                readonly Player player;

                internal MapHelper(Player player)
                {
                    this.player = player;
                }

                public void SetMapsEnabled(bool state, string categoryName)
                {
                    if (state)
                    {
                        player.enabledCategories.Add(categoryName);
                    }
                    else
                    {
                        player.enabledCategories.Remove(categoryName);
                    }
                }
            }
        }
    }
}
