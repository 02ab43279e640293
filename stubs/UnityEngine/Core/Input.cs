// Stand-in for Unity's Input and KeyCode (UnityEngine): keys and mouse fed by EngineLoop, one frame at a time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Prev = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_Queued = new HashSet<KeyCode>();
        internal static bool[] s_MouseWanted = new bool[7];
        internal static Vector3 s_MousePosition;

        internal static void Reset()
        {
            s_Held.Clear();
            s_Prev.Clear();
            s_Queued.Clear();
            s_MouseWanted = new bool[7];
            s_MousePosition = Vector3.zero;
        }

        internal static void NextFrame()
        {
            HashSet<KeyCode> t = s_Prev;
            s_Prev = s_Held;
            s_Held = t;
            s_Held.Clear();
            foreach (KeyCode k in s_Queued) s_Held.Add(k);
            s_Queued.Clear();
            for (int i = 0; i < s_MouseWanted.Length; i++)
                if (s_MouseWanted[i]) s_Held.Add(KeyCode.Mouse0 + i);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Held.Contains(key) && !s_Prev.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !s_Held.Contains(key) && s_Prev.Contains(key);
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyNames.Parse(name));
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode k in s_Held)
                    if (!s_Prev.Contains(k)) return true;
                return false;
            }
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }
    }

    internal static class KeyNames
    {
        static Dictionary<string, KeyCode> s_Names;

        internal static KeyCode Parse(string name)
        {
            if (s_Names == null)
            {
                Dictionary<string, KeyCode> d = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);
                foreach (string n in Enum.GetNames(typeof(KeyCode))) d[n] = (KeyCode)Enum.Parse(typeof(KeyCode), n);
                for (int i = 0; i <= 9; i++)
                {
                    d[i.ToString()] = KeyCode.Alpha0 + i;
                    d["[" + i + "]"] = KeyCode.Keypad0 + i;
                }
                for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
                string[] pairs =
                {
                    "left shift", "LeftShift", "right shift", "RightShift", "left ctrl", "LeftControl", "right ctrl", "RightControl",
                    "left alt", "LeftAlt", "right alt", "RightAlt", "left cmd", "LeftCommand", "right cmd", "RightCommand",
                    "up", "UpArrow", "down", "DownArrow", "left", "LeftArrow", "right", "RightArrow", "enter", "KeypadEnter",
                    "page up", "PageUp", "page down", "PageDown", "[+]", "KeypadPlus", "[-]", "KeypadMinus", "[*]", "KeypadMultiply",
                    "[/]", "KeypadDivide", "[.]", "KeypadPeriod", "caps lock", "CapsLock", "numlock", "Numlock", "-", "Minus", "=", "Equals",
                    "[", "LeftBracket", "]", "RightBracket", "\\", "Backslash", ";", "Semicolon", "'", "Quote", ",", "Comma", ".", "Period",
                    "/", "Slash", "`", "BackQuote", "esc", "Escape", "ctrl", "LeftControl", "shift", "LeftShift", "alt", "LeftAlt", "del", "Delete"
                };
                for (int i = 0; i < pairs.Length; i += 2) d[pairs[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), pairs[i + 1]);
                s_Names = d;
            }
            KeyCode key;
            if (name != null && s_Names.TryGetValue(name.Trim(), out key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Exclaim = 33,
        DoubleQuote = 34,
        Hash = 35,
        Dollar = 36,
        Percent = 37,
        Ampersand = 38,
        Quote = 39,
        LeftParen = 40,
        RightParen = 41,
        Asterisk = 42,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        Colon = 58,
        Semicolon = 59,
        Less = 60,
        Equals = 61,
        Greater = 62,
        Question = 63,
        At = 64,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        Caret = 94,
        Underscore = 95,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123,
        Pipe = 124,
        RightCurlyBracket = 125,
        Tilde = 126,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        KeypadEquals = 272,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Insert = 277,
        Home = 278,
        End = 279,
        PageUp = 280,
        PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300,
        CapsLock = 301,
        ScrollLock = 302,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        RightApple = 309,
        LeftCommand = 310,
        LeftApple = 310,
        LeftWindows = 311,
        RightWindows = 312,
        AltGr = 313,
        Help = 315,
        Print = 316,
        SysReq = 317,
        Break = 318,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
