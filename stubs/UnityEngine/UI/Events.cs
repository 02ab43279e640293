// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): real listener lists; a copy made by Instantiate re-targets listeners that point into the copied hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal sealed class Call
        {
            internal object target;
            internal MethodInfo method;
            internal Delegate action;
        }

        List<Call> m_Calls = new List<Call>();

        internal void AddCall(Delegate action)
        {
            if (action != null) m_Calls.Add(new Call { target = action.Target, method = action.Method, action = action });
        }

        internal void RemoveCall(Delegate action)
        {
            if (action != null) m_Calls.RemoveAll(c => ReferenceEquals(c.target, action.Target) && c.method == action.Method);
        }

        internal Delegate[] Snapshot()
        {
            Delegate[] result = new Delegate[m_Calls.Count];
            for (int i = 0; i < result.Length; i++)
            {
                Call c = m_Calls[i];
                if (!ReferenceEquals(c.action.Target, c.target)) c.action = Delegate.CreateDelegate(c.action.GetType(), c.target, c.method);
                result[i] = c.action;
            }
            return result;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
