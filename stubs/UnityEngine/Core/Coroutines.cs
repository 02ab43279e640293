// Stand-in for Unity's coroutine machinery and yield instructions (UnityEngine): resumed by EngineLoop.Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal bool m_WaitInEndPhase;
        internal float m_WaitUntil;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_Until; }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_IsDone = true;
            if (completed != null) completed(this);
        }
    }

    internal static class Coroutines
    {
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || owner.m_GameObject.m_Asset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_MethodName = methodName };
            c.m_Stack.Add(routine);
            EngineLoop.s_Coroutines.Add(c);
            Advance(c, false);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            EngineLoop.s_Coroutines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
                if (c.m_Owner == owner) Stop(c);
        }

        static void Advance(Coroutine c, bool endPhase)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    Stop(c);
                    return;
                }
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Stop(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Add(nested);
                    continue;
                }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitInEndPhase = endPhase;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) c.m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endPhase)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame)
                return endPhase && (Time.frameCount > c.m_WaitFrame || !c.m_WaitInEndPhase);
            if (endPhase) return false;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            if (w is AsyncOperation) return ((AsyncOperation)w).m_IsDone;
            if (Time.frameCount <= c.m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_WaitUntil;
            return true;
        }

        internal static void Resume(bool endPhase)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed)
                {
                    Stop(c);
                    continue;
                }
                if (Ready(c, endPhase)) Advance(c, endPhase);
            }
        }
    }
}
