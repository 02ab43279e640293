// Stand-in for DOTween's tween types (DG.Tweening): Tween, Tweener, Sequence, Ease; tweens really run over time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal bool active = true;
        internal bool isComplete;
        internal TweenCallback onComplete;
        bool started;

        internal float FullDuration
        {
            get { return delay + duration; }
        }

        internal abstract void Startup();

        internal abstract void ApplyTime(float time);

        // Moves the tween to local time t (delay included); returns true when it reached its end.
        internal bool Goto(float t)
        {
            if (!active || isComplete)
            {
                return true;
            }
            if (!TargetAlive())
            {
                active = false;
                return true;
            }
            elapsed = Mathf.Min(Mathf.Max(t, 0f), FullDuration);
            if (elapsed < delay && elapsed < FullDuration)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            ApplyTime(elapsed - delay);
            if (elapsed >= FullDuration)
            {
                isComplete = true;
                Invoke(onComplete);
                return true;
            }
            return false;
        }

        internal float Eased(float time)
        {
            float t = duration <= 0f ? 1f : Mathf.Min(Mathf.Max(time / duration, 0f), 1f);
            return Evaluate(ease, t);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float halfPi = Mathf.PI * 0.5f;
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * halfPi);
                case Ease.OutSine: return Mathf.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                default: return t;
            }
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: an error inside a tween callback: " + e);
            }
        }

        // Safe mode: a tween whose target was destroyed, or whose getter/setter throws, is killed quietly.
        internal bool TargetAlive()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return ReferenceEquals(unityTarget, null) || unityTarget != null;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Core.DOGetter<T> getter;
        readonly Core.DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        internal ValueTweener(Core.DOGetter<T> getter, Core.DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void ApplyTime(float time)
        {
            setter(time >= duration ? endValue : lerp(startValue, endValue, Eased(time)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween tween)
        {
            TweenManager.Remove(tween);
            children.Add(new KeyValuePair<float, Tween>(duration, tween));
            duration += tween.FullDuration;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyTime(float time)
        {
            float t = Eased(time) * duration;
            foreach (KeyValuePair<float, Tween> child in children)
            {
                if (time >= duration)
                {
                    child.Value.Goto(child.Value.FullDuration);
                }
                else if (t >= child.Key)
                {
                    child.Value.Goto(t - child.Key);
                }
            }
        }
    }
}
