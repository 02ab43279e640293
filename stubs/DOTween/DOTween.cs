// Stand-in for DOTween's runtime (DG.Tweening): DOTween.To/Sequence, settings and shortcut extensions; a hidden runner advances tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped), null);
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence(), null);
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active)
                {
                    continue;
                }
                try
                {
                    tween.Goto(tween.elapsed + (tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: tween killed, its target failed: " + e.Message);
                    tween.active = false;
                }
                if (!tween.active || tween.isComplete)
                {
                    tween.active = false;
                    tweens.Remove(tween);
                }
            }
        }

        internal static void Kill(Tween tween, bool complete)
        {
            if (!tween.active)
            {
                return;
            }
            if (complete && !tween.isComplete)
            {
                tween.Goto(tween.FullDuration);
            }
            tween.active = false;
            tweens.Remove(tween);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    Kill(tween, complete);
                    count++;
                }
            }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(new ValueTweener<float>(() => 0f, x => { }, 0f, interval, Mathf.LerpUnclamped));
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            ValueTweener<float> t = new ValueTweener<float>(() => target.volume, x => target.volume = x, endValue, duration, Mathf.LerpUnclamped);
            return TweenManager.Add(t, target);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            ValueTweener<Color> t = new ValueTweener<Color>(() => target.GetColor(property), x => target.SetColor(property, x), endValue, duration, Color.LerpUnclamped);
            return TweenManager.Add(t, target);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion end = Quaternion.Euler(endValue);
            ValueTweener<Quaternion> t = new ValueTweener<Quaternion>(() => target.rotation, x => target.rotation = x, end, duration, Quaternion.SlerpUnclamped);
            return TweenManager.Add(t, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            ValueTweener<Vector3> t = new ValueTweener<Vector3>(() => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped);
            return TweenManager.Add(t, target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            ValueTweener<float> t = new ValueTweener<float>(() => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, Mathf.LerpUnclamped);
            return TweenManager.Add(t, target);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            ValueTweener<float> t = new ValueTweener<float>(() => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration, Mathf.LerpUnclamped);
            return TweenManager.Add(t, target);
        }
    }
}
