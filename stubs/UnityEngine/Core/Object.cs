// Stand-in for Unity's Object and ScriptableObject (UnityEngine): identity, destroyed-equals-null, Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal readonly int m_Id = ++s_NextId;

        public string name
        {
            get { Component c = this as Component; return c != null ? c.gameObject.name : m_Name; }
            set { Component c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_Id;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineLoop.s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj, float t = 0f)
        {
            Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null || go.m_Asset) return;
            go = go.transform.root.gameObject;
            go.m_Scene = EngineLoop.DontDestroyScene;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (GameObject go in EngineLoop.s_Objects)
                {
                    if (go.m_Destroyed || !go.activeInHierarchy) continue;
                    foreach (Component c in go.m_Components)
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
                }
            }
            else if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject go in EngineLoop.s_Objects)
                    if (!go.m_Destroyed && go.activeInHierarchy) list.Add(go);
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                foreach (Object o in EngineLoop.s_Others)
                    if (!o.m_Destroyed && type.IsInstanceOfType(o)) list.Add(o);
            }
            return list.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = FindObjectsOfType(typeof(T));
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(so, 0);
            Lifecycle.RegisterOther(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    internal static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly HashSet<Type> s_Core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject) };
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool placed, Vector3 pos, Quaternion rot)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                Lifecycle.RegisterOther(copy);
                return copy;
            }
            EngineLoop.s_Suspend++;
            GameObject root;
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                root = CloneTree(srcGo, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    CopyFields(p.Key, p.Value, map);
                    Behaviour b = p.Key as Behaviour;
                    if (b != null) ((Behaviour)p.Value).m_Enabled = b.m_Enabled;
                    Transform t = p.Key as Transform;
                    if (t != null) t.CopyLocalTo((Transform)p.Value);
                }
                root.name = srcGo.name + "(Clone)";
                Transform rt = root.transform, st = srcGo.transform;
                if (placed)
                {
                    rt.SetParent(parent, false);
                    rt.SetPositionAndRotation(pos, rot);
                }
                else
                {
                    if (st.parent != null && (parent == null || worldStays))
                    {
                        rt.localPosition = st.position;
                        rt.localRotation = st.rotation;
                        rt.localScale = st.lossyScale;
                    }
                    if (parent != null) rt.SetParent(parent, worldStays);
                }
            }
            finally
            {
                EngineLoop.s_Suspend--;
            }
            Lifecycle.WakeDormant();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.m_Name, false);
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.m_Tag = src.m_Tag;
            dst.m_Layer = src.m_Layer;
            map[src] = dst;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component nc = (Component)Create(c.GetType());
                dst.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.RawSetParent(dst.transform);
            }
            return dst;
        }

        static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(object); k = k.BaseType)
            {
                if (s_Core.Contains(k)) continue;
                bool engine = k.Assembly == s_Engine;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || IsSerialized(f)) list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static void FillDefaults(object o, int depth)
        {
            Type type = o.GetType();
            for (Type k = type; k != null && k != typeof(object); k = k.BaseType)
            {
                if (k.Assembly == s_Engine) continue;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(o);
                    Type ft = f.FieldType;
                    if (v == null)
                    {
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (depth < 7 && ft.Assembly != s_Engine && !ft.IsAbstract) v = Create(ft);
                        else continue;
                        f.SetValue(o, v);
                    }
                    if (depth < 7 && !(v is string) && !(v is IList) && ft.Assembly != s_Engine) FillDefaults(v, depth + 1);
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return SerializableType(f.FieldType, 0);
        }

        static bool SerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
            if (typeof(Object).IsAssignableFrom(t) || t.Assembly == s_Engine) return true;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && SerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static bool IsPlainStruct(Type t)
        {
            bool plain;
            if (s_Plain.TryGetValue(t, out plain)) return plain;
            plain = true;
            s_Plain[t] = true;
            foreach (FieldInfo f in Fields(t))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || (ft.IsValueType && IsPlainStruct(ft)))) plain = false;
            }
            s_Plain[t] = plain;
            return plain;
        }

        static Delegate RemapDelegate(Delegate del, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate d in del.GetInvocationList())
            {
                object target;
                Delegate one = d;
                if (d.Target is Object && map.TryGetValue(d.Target, out target)) one = Delegate.CreateDelegate(d.GetType(), target, d.Method);
                result = Delegate.Combine(result, one);
            }
            return result;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object done;
            Object uo = v as Object;
            if (uo != null) return map.TryGetValue(uo, out done) ? done : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Type) return v;
            Delegate del = v as Delegate;
            if (del != null) return RemapDelegate(del, map);
            if (t.IsValueType)
            {
                if (IsPlainStruct(t)) return v;
                object box = v;
                CopyFields(v, box, map);
                return box;
            }
            if (map.TryGetValue(v, out done)) return done;
            Array arr = v as Array;
            if (arr != null)
            {
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in (IDictionary)v) nd[e.Key] = CopyValue(e.Value, map);
                return nd;
            }
            if (t.Assembly == s_Engine || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly))
            {
                object nc = Create(t);
                map[v] = nc;
                CopyFields(v, nc, map);
                return nc;
            }
            return v;
        }
    }
}
