/*
 * Starts SRDebugger automatically on load, but only when its settings enable it and turn on
 * auto-load.
 */
using UnityEngine;

namespace SRDebugger
{
    public static class AutoInitialize
    {
        [RuntimeInitializeOnLoadMethod]
        public static void OnLoad()
        {
            if (Settings.Instance.IsEnabled && Settings.Instance.AutoLoad)
            {
                SRDebug.Init();
            }
        }
    }
}
