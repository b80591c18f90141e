// Stand-in for DOTween (DG.Tweening): tweens advance once per frame from the engine loop (scaled time,
// or unscaled after SetUpdate(true)), honour delay, loops (-1 = forever) with restart or yoyo, call
// OnUpdate every step and OnComplete after the last loop, and land exactly on their end value.
// Easing: OutQuad by default, OutElastic when asked; punches are a decaying oscillation back to the start.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween has many more eases than these three.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutElastic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public sealed class Tweener
    {
        internal object target;
        internal float duration, delay, position;
        internal bool unscaled, started, killed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal float amplitude, period;
        internal TweenCallback onUpdate, onComplete;
        internal Action begin;          // reads the start value
        internal Action<float> apply;   // sets the value at an eased fraction (unclamped)
        internal Action<bool> snap;     // sets exactly the end (true) or start (false) value

        bool Backward
        {
            get { return loopType == LoopType.Yoyo && completedLoops % 2 == 1; }
        }

        internal void Advance(float dt)
        {
            if (target is UnityEngine.Object owner && owner == null)
            {
                killed = true; // target destroyed: dropped quietly
                return;
            }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return;
                }
                dt = -delay;
                delay = 0f;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            position += dt;
            while (position >= duration)
            {
                bool forward = !Backward;
                completedLoops++;
                if (duration <= 0f || (loops > 0 && completedLoops >= loops))
                {
                    killed = true;
                    snap(forward);
                    onUpdate?.Invoke();
                    onComplete?.Invoke();
                    return;
                }
                position -= duration;
            }
            float t = position / duration;
            apply(Eased(Backward ? 1f - t : t));
            onUpdate?.Invoke();
        }

        // Jumps to the end of the last loop and fires OnComplete (not for endless loops).
        internal void Complete()
        {
            killed = true;
            if (loops < 0)
            {
                return;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            snap(loopType != LoopType.Yoyo || loops % 2 == 1);
            onUpdate?.Invoke();
            onComplete?.Invoke();
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutElastic:
                    // The period here is a fraction of the tween's length, but DOTween measures it
                    // in seconds (0.3 × duration when unset), so a period that is set matches
                    // DOTween only for one-second tweens.
                    float p = period > 0f ? period : 0.3f;
                    float a = Math.Max(amplitude, 1f);
                    float s = p / (2f * MathF.PI) * MathF.Asin(1f / a);
                    return 1f + a * MathF.Pow(2f, -10f * t) * MathF.Sin((t - s) * 2f * MathF.PI / p);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make<int>(null, duration, () => getter(), v => setter(v),
                (s, p) => (int)Math.Round(s + (endValue - s) * (double)p), s => endValue);
        }

        // Builds a tween that reads its start value when it starts and sets at(start, easedFraction).
        internal static Tweener Make<T>(object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> at, Func<T, T> end)
        {
            Tweener tween = new Tweener { target = target, duration = duration };
            T start = default(T);
            tween.begin = () => start = get();
            tween.apply = p => set(at(start, p));
            tween.snap = toEnd => set(toEnd ? end(start) : start);
            tweens.Add(tween);
            return tween;
        }

        // Kills the target's tweens present now; with complete, each first jumps to its end.
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.killed || !ReferenceEquals(tween.target, target))
                {
                    continue;
                }
                count++;
                if (complete)
                {
                    tween.Complete();
                }
                else
                {
                    tween.killed = true;
                }
            }
            return count;
        }

        internal static void Step(float scaledDt, float unscaledDt)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                try
                {
                    tween.Advance(tween.unscaled ? unscaledDt : scaledDt);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void ResetState()
        {
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetUpdate(this Tweener t, bool isIndependentUpdate)
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static Tweener SetDelay(this Tweener t, float delay)
        {
            t.delay = delay;
            return t;
        }

        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType)
        {
            // The count is stored as given, so 0 or any negative count repeats forever here,
            // because Advance ends only on a positive count; DOTween treats 0 as a single play.
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static Tweener SetEase(this Tweener t, Ease ease, float amplitude, float period)
        {
            t.ease = ease;
            t.amplitude = amplitude;
            t.period = period;
            return t;
        }

        public static Tweener OnUpdate(this Tweener t, TweenCallback action)
        {
            t.onUpdate = action;
            return t;
        }

        public static Tweener OnComplete(this Tweener t, TweenCallback action)
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        }

        static Tweener Move(Transform target, int axis, float endValue, float duration)
        {
            return DOTween.Make<float>(target, duration,
                () => axis == 0 ? target.localPosition.x : axis == 1 ? target.localPosition.y : target.localPosition.z,
                v =>
                {
                    Vector3 local = target.localPosition;
                    switch (axis)
                    {
                        case 0: local.x = v; break;
                        case 1: local.y = v; break;
                        default: local.z = v; break;
                    }
                    target.localPosition = local;
                },
                (s, p) => Lerp(s, endValue, p), s => endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make<Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                (s, p) => Lerp(s, endValue, p), s => endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Shakes the scale by punch in a decaying oscillation (vibrato half-swings; elasticity scales the
        // swings past the start) and ends on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity = 1f)
        {
            Tweener tween = DOTween.Make<Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                (s, p) =>
                {
                    float w = MathF.Sin(p * vibrato * MathF.PI) * (1f - p);
                    return Lerp(s, new Vector3(s.x + punch.x, s.y + punch.y, s.z + punch.z), w < 0f ? w * elasticity : w);
                },
                s => s);
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Move(target, 2, endValue, duration);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Make<Quaternion>(target, duration, () => target.rotation, v => target.rotation = v,
                (s, p) => Quaternion.Slerp(s, endValue, p), s => endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return target.DORotateQuaternion(Quaternion.Euler(endValue), duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Make<Vector2>(target, duration, () => target.sizeDelta, v => target.sizeDelta = v,
                (s, p) => new Vector2(Lerp(s.x, endValue.x, p), Lerp(s.y, endValue.y, p)), s => endValue);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Make<float>(target, duration, () => target.value, v => target.value = v,
                (s, p) => Lerp(s, endValue, p), s => endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make<float>(target, duration, () => target.color.a,
                v => { Color c = target.color; c.a = v; target.color = c; },
                (s, p) => Lerp(s, endValue, p), s => endValue);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Make<Color>(target, duration, () => target.GetColor(property), v => target.SetColor(property, v),
                (s, p) => new Color(Lerp(s.r, endValue.r, p), Lerp(s.g, endValue.g, p), Lerp(s.b, endValue.b, p), Lerp(s.a, endValue.a, p)),
                s => endValue);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>
        /// Here complete has no default, while DOTween's is false.
        /// </summary>
        public static int DOKill(this Material target, bool complete)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
