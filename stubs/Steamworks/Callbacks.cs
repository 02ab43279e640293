// Stand-in for Steamworks.NET's Callback<T> and CallResult<T> (Steamworks): results are queued locally and delivered by SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate m_Func;

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>();
            callback.m_Func = func;
            SteamDispatch.Listen(typeof(T), data => callback.m_Func((T)data));
            return callback;
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;
        private ulong m_hAPICall;

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            CallResult<T> result = new CallResult<T>();
            result.m_Func = func;
            return result;
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            SteamDispatch.Forget(m_hAPICall);
            m_hAPICall = hAPICall.m_SteamAPICall;
            if (m_hAPICall != 0)
            {
                ulong call = m_hAPICall;
                SteamDispatch.Await(call, data =>
                {
                    if (m_hAPICall != call)
                    {
                        return;
                    }
                    m_hAPICall = 0;
                    if (data is T param && m_Func != null)
                    {
                        m_Func(param, false);
                    }
                });
            }
        }

        public bool IsActive()
        {
            return m_hAPICall != 0;
        }
    }

    internal static class SteamDispatch
    {
        private static readonly List<KeyValuePair<Type, Action<object>>> s_listeners = new List<KeyValuePair<Type, Action<object>>>();
        private static readonly Dictionary<ulong, Action<object>> s_waiting = new Dictionary<ulong, Action<object>>();
        private static List<object> s_events = new List<object>();
        private static List<KeyValuePair<ulong, object>> s_results = new List<KeyValuePair<ulong, object>>();
        private static ulong s_lastCall;

        public static void Listen(Type type, Action<object> handler)
        {
            s_listeners.Add(new KeyValuePair<Type, Action<object>>(type, handler));
        }

        public static void Await(ulong call, Action<object> handler)
        {
            s_waiting[call] = handler;
        }

        public static void Forget(ulong call)
        {
            s_waiting.Remove(call);
        }

        public static void Post(object data)
        {
            s_events.Add(data);
        }

        public static SteamAPICall_t PostResult(object data)
        {
            s_lastCall++;
            s_results.Add(new KeyValuePair<ulong, object>(s_lastCall, data));
            return new SteamAPICall_t(s_lastCall);
        }

        public static void Run()
        {
            List<object> events = s_events;
            List<KeyValuePair<ulong, object>> results = s_results;
            s_events = new List<object>();
            s_results = new List<KeyValuePair<ulong, object>>();
            foreach (object data in events)
            {
                foreach (KeyValuePair<Type, Action<object>> listener in s_listeners.ToArray())
                {
                    if (listener.Key == data.GetType())
                    {
                        listener.Value(data);
                    }
                }
            }
            foreach (KeyValuePair<ulong, object> result in results)
            {
                Action<object> handler;
                if (s_waiting.TryGetValue(result.Key, out handler))
                {
                    s_waiting.Remove(result.Key);
                    handler(result.Value);
                }
            }
        }

        public static void Clear()
        {
            s_listeners.Clear();
            s_waiting.Clear();
            s_events.Clear();
            s_results.Clear();
        }
    }
}
