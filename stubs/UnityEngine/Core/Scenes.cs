// Stand-in for Unity's SceneManager, Scene and Resources (UnityEngine, UnityEngine.SceneManagement): scenes and resources are built by code registered with EngineLoop.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
    }

    internal sealed class PendingLoad
    {
        public string name;
        public LoadSceneMode mode;
        public AsyncOperation op;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object cached;
            if (EngineLoop.s_ResourceCache.TryGetValue(path, out cached) && !ReferenceEquals(cached, null)) return cached;
            Func<Object> build;
            if (!EngineLoop.s_Resources.TryGetValue(path, out build)) return null;
            cached = EngineLoop.BuildAsset(build);
            EngineLoop.s_ResourceCache[path] = cached;
            return cached;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            if (o == null) return null;
            if (systemTypeInstance.IsInstanceOfType(o)) return o;
            GameObject go = o as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name
        {
            get { return m_Data != null ? m_Data.name : null; }
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Data == m_Data;
        }

        public override int GetHashCode()
        {
            return m_Data != null ? m_Data.GetHashCode() : 0;
        }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearEvents()
        {
            sceneLoaded = null;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode);
        }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!EngineLoop.s_Scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            EngineLoop.s_PendingLoads.Add(new PendingLoad { name = sceneName, mode = mode, op = op });
            return op;
        }

        internal static void ProcessPending()
        {
            List<PendingLoad> pending = new List<PendingLoad>(EngineLoop.s_PendingLoads);
            foreach (PendingLoad p in pending)
            {
                if (!p.op.allowSceneActivation) continue;
                EngineLoop.s_PendingLoads.Remove(p);
                LoadNow(p.name, p.mode);
                p.op.Complete();
            }
        }

        internal static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!EngineLoop.s_Scenes.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene != EngineLoop.DontDestroyScene)
                        Lifecycle.DestroyNow(go);
                }
                foreach (SceneData old in EngineLoop.s_Loaded) old.loaded = false;
                EngineLoop.s_Loaded.Clear();
                EngineLoop.Compact();
            }
            SceneData sd = new SceneData { name = sceneName };
            EngineLoop.s_Loaded.Add(sd);
            if (mode == LoadSceneMode.Single || EngineLoop.s_ActiveScene == null || !EngineLoop.s_ActiveScene.loaded)
            {
                EngineLoop.s_ActiveScene = sd;
            }
            SceneData previous = EngineLoop.s_BuildScene;
            EngineLoop.s_BuildScene = sd;
            EngineLoop.s_Suspend++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineLoop.s_Suspend--;
                EngineLoop.s_BuildScene = previous;
            }
            sd.loaded = true;
            Lifecycle.WakeDormant();
            if (sceneLoaded != null) sceneLoaded(new Scene(sd), mode);
        }
    }
}
