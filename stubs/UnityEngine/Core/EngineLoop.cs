// The driver standing in for Unity's player loop (UnityEngine.EngineLoop, ours): scenes, resources, frames and input are fed from here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_Others = new List<Object>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
        internal static readonly List<GameObject> s_Dormant = new List<GameObject>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<Object>> s_Resources = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> s_ResourceCache = new Dictionary<string, Object>();
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        internal static SceneData s_ActiveScene;
        internal static SceneData s_BuildScene;
        internal static SceneData DontDestroyScene;
        internal static int s_Suspend;
        internal static int s_AssetDepth;
        static GameObject s_Hover, s_MouseDown;

        static EngineLoop()
        {
            NewScenes();
        }

        static void NewScenes()
        {
            s_ActiveScene = new SceneData { name = "Untitled", loaded = true };
            s_Loaded.Add(s_ActiveScene);
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        }

        internal static SceneData TargetScene
        {
            get { return s_BuildScene ?? s_ActiveScene; }
        }

        public static float FrameTime { get; set; } = 1f / 60f;

        public static bool QuitRequested { get; internal set; }

        // The IMGUI controls laid out in the last frame's OnGUI calls: text and screen rect (origin bottom left).
        public static IReadOnlyList<KeyValuePair<string, Rect>> GuiControls
        {
            get { return GUILayout.s_Drawn; }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            foreach (Object o in s_Others) o.m_Destroyed = true;
            foreach (Object o in s_ResourceCache.Values)
            {
                if (ReferenceEquals(o, null)) continue;
                o.m_Destroyed = true;
                GameObject go = o as GameObject;
                if (go != null) foreach (Component c in go.GetComponentsInChildren<Component>(true)) { c.m_Destroyed = true; c.m_GameObject.m_Destroyed = true; }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Others.Clear();
            s_Cameras.Clear();
            s_Colliders.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroys.Clear();
            s_PendingLoads.Clear();
            s_Dormant.Clear();
            s_Scenes.Clear();
            s_Resources.Clear();
            s_ResourceCache.Clear();
            s_Loaded.Clear();
            s_BuildScene = null;
            s_Suspend = 0;
            s_AssetDepth = 0;
            s_Hover = s_MouseDown = null;
            NewScenes();
            FrameTime = 1f / 60f;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics.queriesHitTriggers = true;
            PlainState.Reset();
            Application.ClearEvents();
            SceneManager.ClearEvents();
        }

        public static void Configure(string dataPath, bool debugBuild)
        {
            Application.s_DataDir = dataPath;
            Debug.s_DebugBuild = debugBuild;
        }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        public static void RegisterResource(string path, Func<Object> build)
        {
            s_Resources[path] = build;
            s_ResourceCache.Remove(path);
        }

        public static T BuildAsset<T>(Func<T> build)
        {
            s_AssetDepth++;
            try
            {
                return build();
            }
            finally
            {
                s_AssetDepth--;
            }
        }

        public static void Boot(string firstScene, params Assembly[] assemblies)
        {
            if (assemblies == null || assemblies.Length == 0) assemblies = AppDomain.CurrentDomain.GetAssemblies();
            List<KeyValuePair<RuntimeInitializeLoadType, MethodInfo>> inits = new List<KeyValuePair<RuntimeInitializeLoadType, MethodInfo>>();
            foreach (Assembly a in assemblies)
            {
                string an = a.GetName().Name;
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "netstandard" || an == "mscorlib") continue;
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, t => t != null);
                }
                foreach (Type t in types)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && m.GetParameters().Length == 0) inits.Add(new KeyValuePair<RuntimeInitializeLoadType, MethodInfo>(attr.loadType, m));
                    }
                }
            }
            RuntimeInitializeLoadType[] before = { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad };
            foreach (RuntimeInitializeLoadType phase in before) RunInits(inits, phase);
            SceneManager.LoadNow(firstScene, LoadSceneMode.Single);
            RunInits(inits, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInits(List<KeyValuePair<RuntimeInitializeLoadType, MethodInfo>> inits, RuntimeInitializeLoadType phase)
        {
            foreach (KeyValuePair<RuntimeInitializeLoadType, MethodInfo> p in inits)
            {
                if (p.Key != phase) continue;
                try
                {
                    p.Value.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        public static void PressKeys(params KeyCode[] keys)
        {
            foreach (KeyCode k in keys) Input.s_Queued.Add(k);
        }

        public static void SetMousePosition(Vector3 p)
        {
            Input.s_MousePosition = p;
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.s_MouseWanted[button] = down;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        public static bool RunUntilQuit(int maxFrames)
        {
            return RunUntil(() => QuitRequested, maxFrames);
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.NextFrame();
            SceneManager.ProcessPending();
            RunStarts();
            MouseEvents();
            Broadcast("Update");
            Coroutines.Resume(false);
            RunInvokes();
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
            Coroutines.Resume(true);
            RunDestroys();
            Compact();
        }

        static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    again = true;
                    Lifecycle.Send(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.m_EnabledState) continue;
                MethodInfo m = Lifecycle.FindMethod(mb.GetType(), message, false);
                if (m == null) continue;
                if (message == "OnGUI") GUILayout.BeginOnGUI();
                Lifecycle.Invoke(mb, m, null);
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer t in s_Invokes.ToArray())
            {
                if (t.due > Time.time || !s_Invokes.Contains(t)) continue;
                if (t.owner.m_Destroyed)
                {
                    s_Invokes.Remove(t);
                    continue;
                }
                if (t.rate > 0f) t.due += t.rate;
                else s_Invokes.Remove(t);
                MethodInfo m = Lifecycle.FindMethod(t.owner.GetType(), t.method, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Lifecycle.Invoke(t.owner, m, null);
            }
        }

        static void SendMouse(GameObject go, string message)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Lifecycle.Send(mb, message);
            }
        }

        static void MouseEvents()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            RaycastHit hit;
            GameObject over = null;
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
                over = hit.collider.gameObject;
            if (over != s_Hover)
            {
                SendMouse(s_Hover, "OnMouseExit");
                s_Hover = over;
                SendMouse(over, "OnMouseEnter");
            }
            SendMouse(over, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && over != null)
            {
                s_MouseDown = over;
                SendMouse(over, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && s_MouseDown != null)
            {
                SendMouse(s_MouseDown, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && s_MouseDown != null)
            {
                GameObject down = s_MouseDown;
                s_MouseDown = null;
                SendMouse(down, "OnMouseUp");
                if (down == over) SendMouse(down, "OnMouseUpAsButton");
            }
        }

        static void RunDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                int i = s_PendingDestroys.FindIndex(p => p.Value <= Time.time);
                if (i < 0) continue;
                Object due = s_PendingDestroys[i].Key;
                s_PendingDestroys.RemoveAt(i);
                Lifecycle.DestroyNow(due);
                any = true;
            }
        }

        internal static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(o => o.m_Destroyed);
            s_Others.RemoveAll(o => o.m_Destroyed);
            s_Cameras.RemoveAll(o => o.m_Destroyed);
            s_Colliders.RemoveAll(o => o.m_Destroyed);
        }
    }
}
