// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): messages found by reflection, coroutines, Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal virtual void OnAttached()
        {
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            m_GameObject.GetComponents(results);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) Lifecycle.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, true);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            object r = Lifecycle.Invoke(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            IEnumerator e = r as IEnumerator;
            return e == null ? null : Coroutines.Start(this, e, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) Coroutines.Stop(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
                if (c.m_Owner == this && c.m_MethodName == methodName) Coroutines.Stop(c);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.s_Invokes.Add(new InvokeTimer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }
    }

    internal class InvokeTimer
    {
        public MonoBehaviour owner;
        public string method;
        public float due;
        public float rate;
    }

    internal static class Lifecycle
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo FindMethod(Type type, string name, bool allowArg)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo>();
            string key = allowArg ? name + "/1" : name;
            MethodInfo found;
            if (byName.TryGetValue(key, out found)) return found;
            for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(object) && found == null; k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(All))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (allowArg && n == 1))
                    {
                        found = m;
                        if (n == 0) break;
                    }
                }
            }
            byName[key] = found;
            return found;
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void Send(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, false);
            if (m == null) return;
            object r = Invoke(target, m, null);
            MonoBehaviour mb = target as MonoBehaviour;
            if (r is IEnumerator && mb != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                Coroutines.Start(mb, (IEnumerator)r, null);
        }

        internal static bool SendWithArg(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, true);
            if (m == null) return false;
            object r = Invoke(target, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            if (r is IEnumerator && !target.m_Destroyed && target.m_GameObject.activeInHierarchy)
                Coroutines.Start(target, (IEnumerator)r, null);
            return true;
        }

        internal static void RegisterOther(Object o)
        {
            if (EngineLoop.s_AssetDepth > 0) return;
            EngineLoop.s_Others.Add(o);
            if (o is ScriptableObject)
            {
                Send(o, "Awake");
                Send(o, "OnEnable");
            }
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || go == null || go.m_Asset || go.m_Dormant) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            bool should = active && mb.m_Enabled && mb.m_Awoken;
            if (should && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                Send(mb, "OnEnable");
            }
            else if (!should && mb.m_EnabledState)
            {
                mb.m_EnabledState = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (!active) Coroutines.StopAll(mb);
                Refresh(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                RefreshTree(child.m_GameObject);
        }

        internal static void WakeDormant()
        {
            if (EngineLoop.s_Suspend > 0) return;
            while (EngineLoop.s_Dormant.Count > 0)
            {
                List<GameObject> list = new List<GameObject>(EngineLoop.s_Dormant);
                EngineLoop.s_Dormant.Clear();
                foreach (GameObject go in list) go.m_Dormant = false;
                foreach (GameObject go in list)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null) Refresh(mb);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.", obj);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                Quiet(c);
                Finish(c);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            if (obj is ScriptableObject)
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
            }
            obj.m_Destroyed = true;
        }

        static void Quiet(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            Coroutines.StopAll(mb);
            EngineLoop.s_Invokes.RemoveAll(i => i.owner == mb);
            if (mb.m_EnabledState)
            {
                mb.m_EnabledState = false;
                Send(mb, "OnDisable");
            }
        }

        static void Finish(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, list);
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all) g.m_Dormant = true;
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray()) Quiet(c);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray()) Finish(c);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = null;
        }
    }
}
