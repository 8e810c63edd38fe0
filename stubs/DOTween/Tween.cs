// Stands in for DOTween (DG.Tweening): Tween, Tweener and Sequence, with their timing, loops and callbacks.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool done;
        internal Sequence parent;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        private float _delayElapsed;
        private int _loop;
        private float _pos;

        protected Tween(Ease defaultEase)
        {
            ease = defaultEase;
            DOTween.Add(this);
        }

        // -1 loops means forever, except inside a sequence, where it plays once.
        private bool Infinite { get { return loops < 0 && parent == null; } }

        private int LoopCount { get { return loops < 1 ? 1 : loops; } }

        internal float FullDuration { get { return duration * LoopCount; } }

        internal abstract void Startup();

        /// <summary>Shows the state at the given eased fraction of one loop.</summary>
        internal abstract void Apply(float eased);

        internal virtual void Rewind()
        {
        }

        internal virtual bool TargetGone()
        {
            var o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>Top-level step: waits out the delay, then advances.</summary>
        internal void Update(float dt)
        {
            if (_delayElapsed < delay)
            {
                _delayElapsed += dt;
                if (_delayElapsed < delay)
                {
                    return;
                }
                dt = _delayElapsed - delay;
            }
            Advance(dt);
        }

        internal void Advance(float dt)
        {
            if (done)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            _pos += dt;
            while (active)
            {
                if (_pos < duration)
                {
                    Render(_loop, _pos);
                    return;
                }
                Render(_loop, duration);
                if (!active)
                {
                    return;
                }
                _loop++;
                if (onStepComplete != null)
                {
                    onStepComplete();
                }
                if (!Infinite && _loop >= LoopCount)
                {
                    done = true;
                    _loop = LoopCount - 1;
                    _pos = duration;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    if (autoKill && parent == null)
                    {
                        active = false;
                    }
                    return;
                }
                _pos = duration > 0 ? _pos - duration : 0;
                if (loopType == LoopType.Restart)
                {
                    Rewind();
                }
                if (duration <= 0)
                {
                    // A tween with no length plays one loop per frame.
                    return;
                }
            }
        }

        /// <summary>Moves a tween nested in a sequence to time t (over all its loops).</summary>
        internal void Goto(float t)
        {
            float cur = _loop * duration + _pos;
            if (t >= cur)
            {
                Advance(t - cur);
                return;
            }
            done = false;
            _loop = duration > 0 ? Math.Min((int)(t / duration), LoopCount - 1) : 0;
            _pos = t - _loop * duration;
            Render(_loop, _pos);
        }

        private void Render(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = duration - t;
            }
            Apply(duration > 0 ? EaseMath.Evaluate(ease, t / duration) : 1f);
        }

        internal void KillTween(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete && !done)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                // With infinite loops, this stub still jumps to the end of the current loop and
                // fires OnComplete. DOTween's Complete has no effect on such a tween.
                if (!Infinite)
                {
                    _loop = LoopCount - 1;
                }
                _pos = duration;
                Render(_loop, duration);
                done = true;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            active = false;
        }
    }

    /// <summary>
    /// Tweens a value held as floats (a float, Vector2/3 or Color). The start is read when the tween
    /// starts (after its delay), not when it is made.
    /// </summary>
    public class Tweener : Tween
    {
        private static readonly Random Rand = new Random();
        private readonly Func<float[]> _get;
        private readonly Action<float[]> _set;
        private float[] _start;
        private float[] _end;
        private float[][] _shake;
        private float[] _shakeStrength;
        private int _vibrato;
        private float _randomness;
        internal bool isFrom;
        internal bool snapping;
        internal bool rotate;
        internal bool addToStart;

        internal Tweener(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
            : base(Ease.OutQuad)
        {
            this.target = target;
            this.duration = duration;
            _get = get;
            _set = set;
            _end = end;
        }

        /// <summary>
        /// Turns this into a shake around the start value: vibrato swings per second, each of random
        /// size (randomness/180 of the strength at most is taken off), fading out to the start value.
        /// </summary>
        internal void SetShake(float[] strength, int vibrato, float randomness)
        {
            _shakeStrength = strength;
            _vibrato = vibrato;
            _randomness = randomness;
        }

        internal override void Startup()
        {
            _start = _get();
            if (rotate)
            {
                for (int i = 0; i < _start.Length; i++)
                {
                    float a = _start[i] % 360f;
                    _start[i] = a > 180f ? a - 360f : a <= -180f ? a + 360f : a;
                }
            }
            if (_shakeStrength != null)
            {
                _end = (float[])_start.Clone();
                int count = Math.Max(2, (int)(_vibrato * duration));
                _shake = new float[count + 1][];
                for (int k = 0; k <= count; k++)
                {
                    _shake[k] = new float[_start.Length];
                    if (k == 0 || k == count)
                    {
                        continue;
                    }
                    float decay = 1f - (float)k / count;
                    float sign = k % 2 == 0 ? -1f : 1f;
                    for (int i = 0; i < _start.Length; i++)
                    {
                        float spread = 1f - (float)Rand.NextDouble() * _randomness / 180f;
                        _shake[k][i] = _shakeStrength[i] * decay * sign * spread;
                    }
                }
            }
            if (addToStart)
            {
                for (int i = 0; i < _end.Length; i++)
                {
                    _end[i] += _start[i];
                }
            }
            if (isFrom)
            {
                var s = _start;
                _start = _end;
                _end = s;
            }
        }

        internal override void Apply(float eased)
        {
            var v = new float[_start.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = _start[i] + (_end[i] - _start[i]) * eased;
            }
            if (_shake != null && eased < 1f)
            {
                float x = Math.Max(0f, eased) * (_shake.Length - 1);
                int k = (int)x;
                for (int i = 0; i < v.Length; i++)
                {
                    v[i] += _shake[k][i] + (_shake[k + 1][i] - _shake[k][i]) * (x - k);
                }
            }
            if (snapping)
            {
                for (int i = 0; i < v.Length; i++)
                {
                    v[i] = (float)Math.Round(v[i]);
                }
            }
            _set(v);
        }
    }

    /// <summary>
    /// A timeline of tweens and callbacks. Nested tweens are driven by the sequence only; each one
    /// reads its start value when the timeline first reaches it.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _seqPos = -1f;

        internal Sequence()
            : base(Ease.Linear)
        {
        }

        /// <summary>
        /// Unlike DOTween's Sequence, this one has no Join, Prepend or PrependInterval. Items can
        /// only go at the end or at a given time.
        /// </summary>
        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.parent = this;
            _items.Add(new Item { at = atPosition + t.delay, tween = t });
            duration = Math.Max(duration, atPosition + t.delay + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            _items.Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float eased)
        {
            float p = Math.Max(0f, Math.Min(duration, eased * duration));
            float from = _seqPos;
            _seqPos = p;
            if (p >= from)
            {
                for (int i = 0; i < _items.Count && active; i++)
                {
                    var item = _items[i];
                    if (item.at > p)
                    {
                        continue;
                    }
                    if (item.callback != null)
                    {
                        if (item.at > from)
                        {
                            item.callback();
                        }
                    }
                    else if (item.at + item.tween.FullDuration >= from)
                    {
                        item.tween.Goto(Math.Min(p - item.at, item.tween.FullDuration));
                    }
                }
                return;
            }
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                var item = _items[i];
                if (item.tween != null && item.tween.started && item.at <= from
                    && item.at + item.tween.FullDuration >= p)
                {
                    item.tween.Goto(Math.Max(0f, Math.Min(p - item.at, item.tween.FullDuration)));
                }
            }
        }

        internal override void Rewind()
        {
            Apply(0f);
            _seqPos = -1f;
        }

        internal override bool TargetGone()
        {
            foreach (var item in _items)
            {
                if (item.tween != null && item.tween.TargetGone())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
