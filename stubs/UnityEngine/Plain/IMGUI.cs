// Stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn, but GUILayout places its controls as IMGUI's
// layout does, on fixed sizes: each control is 20 units high and 4 apart; in a horizontal group a control is as wide as
// its text (7 a character, plus 12), elsewhere as wide as its group; GUI.matrix maps the units to the screen. Each
// OnGUI call starts a fresh layout at the screen's top left with the identity matrix. A Button returns true in the
// OnGUI call of the frame where the left mouse button is released over it (and inside its area or scroll view).
// The frame's controls and their screen rects (origin bottom left, as Input.mousePosition) are in EngineLoop.GuiControls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
    }

    public sealed class GUILayoutOption
    {
        internal readonly bool height;
        internal readonly float value;

        internal GUILayoutOption(bool height, float value)
        {
            this.height = height;
            this.value = value;
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";

        internal static void Reset()
        {
            systemCopyBuffer = "";
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin;
        public static Color color = Color.white;

        internal static void Reset()
        {
            matrix = Matrix4x4.identity;
            skin = null;
            color = Color.white;
            GUILayout.s_Frame = -1;
            GUILayout.s_Drawn.Clear();
        }
    }

    public static class GUILayout
    {
        const float LineHeight = 20f, Spacing = 4f;

        sealed class Group
        {
            public Vector2 origin;
            public float width;
            public Rect clip;
            public bool horizontal, absolute;
            public float used, across;
            public Vector2 size = new Vector2(-1f, -1f);
        }

        static readonly List<Group> s_Groups = new List<Group>();
        internal static readonly List<KeyValuePair<string, Rect>> s_Drawn = new List<KeyValuePair<string, Rect>>();
        internal static int s_Frame = -1;

        // Called by EngineLoop before each OnGUI call.
        internal static void BeginOnGUI()
        {
            if (Time.frameCount != s_Frame)
            {
                s_Frame = Time.frameCount;
                s_Drawn.Clear();
            }
            s_Groups.Clear();
            GUI.matrix = Matrix4x4.identity;
        }

        static Group Top()
        {
            if (s_Groups.Count == 0)
            {
                s_Groups.Add(new Group { width = Screen.width, clip = new Rect(0, 0, Screen.width, Screen.height), absolute = true });
            }
            return s_Groups[s_Groups.Count - 1];
        }

        // The rect the next item of the top group gets (text null: a group), without taking it.
        static Rect Next(string text, GUILayoutOption[] options)
        {
            Group g = Top();
            float w = g.horizontal ? (text != null ? text.Length * 7f + 12f : g.width - g.used) : g.width;
            float h = text != null ? LineHeight : -1f;
            foreach (GUILayoutOption o in options)
            {
                if (o.height) h = o.value;
                else w = o.value;
            }
            return g.horizontal ? new Rect(g.origin.x + g.used, g.origin.y, w, h) : new Rect(g.origin.x, g.origin.y + g.used, w, h);
        }

        static void Take(float w, float h)
        {
            Group g = Top();
            g.used += (g.horizontal ? w : h) + Spacing;
            g.across = Mathf.Max(g.across, g.horizontal ? h : w);
        }

        static Rect ToScreen(Rect r)
        {
            Vector3 a = GUI.matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin, 0));
            Vector3 b = GUI.matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
            return new Rect(a.x, Screen.height - b.y, b.x - a.x, b.y - a.y);
        }

        static bool Control(string text, GUILayoutOption[] options)
        {
            Rect r = Next(text, options);
            Take(r.width, r.height);
            Rect screen = ToScreen(r);
            s_Drawn.Add(new KeyValuePair<string, Rect>(text, screen));
            return Input.GetMouseButtonUp(0) && screen.Contains(Input.mousePosition) && ToScreen(Top().clip).Contains(Input.mousePosition);
        }

        static void Begin(bool horizontal, Rect r, Rect view, bool absolute)
        {
            Rect clip = Top().clip;
            float x = Mathf.Max(clip.xMin, view.xMin), y = Mathf.Max(clip.yMin, view.yMin);
            clip = new Rect(x, y, Mathf.Min(clip.xMax, view.xMax) - x, Mathf.Min(clip.yMax, view.yMax) - y);
            s_Groups.Add(new Group { origin = r.position, width = r.width, clip = clip, horizontal = horizontal, absolute = absolute, size = view.size });
        }

        static void BeginGroup(bool horizontal, GUILayoutOption[] options)
        {
            Rect r = Next(null, options);
            Begin(horizontal, r, new Rect(r.x, r.y, r.width, 1e6f), false);
            Top().size = new Vector2(-1f, -1f);
        }

        static void End()
        {
            Group g = Top();
            if (s_Groups.Count > 1) s_Groups.RemoveAt(s_Groups.Count - 1);
            if (g.absolute) return;
            float content = Mathf.Max(0f, g.used - Spacing);
            Take(g.size.x >= 0 ? g.size.x : g.horizontal ? content : g.width, g.size.y >= 0 ? g.size.y : g.horizontal ? g.across : content);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(false, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(true, height);
        }

        public static void BeginArea(Rect screenRect)
        {
            Top();
            Begin(false, screenRect, screenRect, true);
        }

        public static void EndArea()
        {
            End();
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
            BeginGroup(false, options);
        }

        public static void EndVertical()
        {
            End();
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            BeginGroup(true, options);
        }

        public static void EndHorizontal()
        {
            End();
        }

        // The view fills what is left of its group unless sized; the mouse wheel is not fed, so it stays where it is set.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            Rect r = Next(null, options);
            if (r.height < 0) r.height = Top().clip.yMax - r.y;
            Begin(false, new Rect(r.position - scrollPosition, r.size), r, false);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            End();
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Control(text, options);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return Control(text, options);
        }
    }
}
