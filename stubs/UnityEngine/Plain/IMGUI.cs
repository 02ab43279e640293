// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI state is kept, nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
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
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }
    }
}
