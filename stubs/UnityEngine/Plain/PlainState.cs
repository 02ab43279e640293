// Stand-in support (UnityEngine): puts the plain engine settings (screen, quality, cursor, GUI, lighting, analytics,
// active render texture) back to their start values, for EngineLoop.Reset between tests.
namespace UnityEngine
{
    internal static class PlainState
    {
        internal static void Reset()
        {
            Screen.Reset();
            QualitySettings.Reset();
            Cursor.Reset();
            GUI.Reset();
            GUIUtility.Reset();
            Gizmos.Reset();
            RenderSettings.Reset();
            Analytics.Analytics.Reset();
            RenderTexture.active = null;
        }
    }
}
