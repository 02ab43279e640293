// Stand-in for Unity's Application, Time, Debug and PlayerPrefs (UnityEngine): console logging, simulated time, no prefs to save.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string s_DataDir;

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        internal static void ClearEvents()
        {
            quitting = null;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_DataDir == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    s_DataDir = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : env;
                }
                s_DataDir = Path.GetFullPath(s_DataDir);
                Directory.CreateDirectory(s_DataDir);
                return s_DataDir;
            }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            if (quitting != null) quitting();
            PlayerPrefs.Save();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("[Application.OpenURL] " + url);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
            realtimeSinceStartup += frame;
        }
    }

    public static class Debug
    {
        internal static bool s_DebugBuild = Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1";

        public static bool isDebugBuild
        {
            get { return s_DebugBuild; }
        }

        static void Write(LogType type, string message, string stack)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.WriteLine(prefix + message);
            if (type == LogType.Exception && stack != "") Console.WriteLine(stack);
            Application.RaiseLog(message, stack, type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), Environment.StackTrace);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message), Environment.StackTrace);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }
    }

    public static class PlayerPrefs
    {
        public static void Save()
        {
        }
    }
}
