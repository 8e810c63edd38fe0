// Stands in for DOTween (DG.Tweening): the static DOTween entry, its enums and delegates, and the eases.
// Tweens advance only when the engine stand-in's frame loop calls DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        InOutCubic,
        InQuint,
        InBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public enum UpdateType
    {
        Normal,
        Fixed
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            _tweens.Add(t);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(null, () => TweenValues.Of(getter()), v => setter(TweenValues.V3(v)),
                TweenValues.Of(endValue), duration);
        }

        /// <summary>
        /// Kills every running tween (not one nested in a sequence) whose target is the given object.
        /// With complete the tween first jumps to its end and fires OnComplete.
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (var t in _tweens.ToArray())
            {
                if (t.active && t.parent == null && t.target == target)
                {
                    t.KillTween(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Drops every tween without firing any callback (engine reset).
        /// </summary>
        public static void KillAll()
        {
            foreach (var t in _tweens)
            {
                t.active = false;
            }
            _tweens.Clear();
        }

        /// <summary>
        /// One engine frame: advances every tween that existed when the call began. Tweens made
        /// during this call (in callbacks) begin on the next call. A tween whose Unity target was
        /// destroyed is dropped silently.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || t.parent != null)
                {
                    continue;
                }
                if (t.TargetGone())
                {
                    t.active = false;
                    continue;
                }
                if (t.playing)
                {
                    // As in DOTween, an exception in a tween's callback is logged and the others go on.
                    try
                    {
                        t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                    }
                    catch (Exception e)
                    {
                        t.active = false;
                        Debug.LogException(e);
                    }
                }
            }
            _tweens.RemoveAll(t => !t.active || t.parent != null);
        }
    }

    internal static class EaseMath
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.InBack:
                    const float s = 1.70158f;
                    return t * t * ((s + 1f) * t - s);
            }
            return t;
        }
    }

    internal static class TweenValues
    {
        public static float[] Of(Vector2 v) => new[] { v.x, v.y };
        public static float[] Of(Vector3 v) => new[] { v.x, v.y, v.z };
        public static float[] Of(Color c) => new[] { c.r, c.g, c.b, c.a };
        public static Vector2 V2(float[] a) => new Vector2(a[0], a[1]);
        public static Vector3 V3(float[] a) => new Vector3(a[0], a[1], a[2]);
        public static Color C(float[] a) => new Color(a[0], a[1], a[2], a[3]);
    }
}
