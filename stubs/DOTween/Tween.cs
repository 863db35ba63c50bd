// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): delay, loops, ease and
// callbacks over a timeline that the Unity stand-in's frames advance (see DOTween.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;
        internal object target;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal TweenCallback onRewind;
        internal Sequence parent;
        internal bool killed;
        internal bool started;
        private bool playing = true;
        private bool completed;
        private bool backwards;
        private float delayElapsed;
        private float position;

        /// <summary>The time on the tween's timeline across its loops, its delay left out.</summary>
        public float fullPosition { get { return position; } set { Goto(value, true); } }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        public bool IsPlaying() { return playing && !completed && !killed; }

        public void Play() { playing = true; }

        /// <summary>
        /// Unlike DOTween, which ignores control calls such as Kill on a tween nested in a Sequence
        /// and logs a warning, this stub also kills a nested tween, and the parent Sequence does
        /// not skip it.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (complete) {
                Complete(true);
            }
            killed = true;
        }

        /// <summary>Jumps to the end; a sequence fires its own callbacks only when asked.</summary>
        public void Complete(bool withCallbacks = false)
        {
            if (loops >= 0 && !completed && !killed) {
                Goto(FullDuration, withCallbacks);
            }
        }

        public void Restart(bool includeDelay = true)
        {
            Rewind();
            delayElapsed = includeDelay ? 0f : delay;
            playing = true;
        }

        /// <summary>
        /// Plays back to the start from the same value on the first loop (the loops already played
        /// are skipped), then pauses and calls OnRewind. A delay not yet over is dropped.
        /// </summary>
        public void SmoothRewind()
        {
            delayElapsed = delay;
            var loop = LoopAt(position);
            var local = position - loop * duration;
            position = loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local;
            completed = false;
            backwards = true;
            playing = true;
        }

        internal virtual void Rewind()
        {
            position = 0f;
            completed = false;
            started = false;
        }

        internal void Update(float deltaTime)
        {
            if (!IsPlaying()) {
                return;
            }
            if (delayElapsed < delay) {
                delayElapsed += deltaTime;
                if (delayElapsed < delay) {
                    return;
                }
                deltaTime = delayElapsed - delay;
            }
            if (backwards) {
                Goto(position - deltaTime, true);
                if (position <= 0f) {
                    backwards = false;
                    playing = false;
                    onRewind?.Invoke();
                }
                return;
            }
            Goto(position + deltaTime, true);
        }

        internal void Goto(float to, bool withCallbacks)
        {
            if (!started) {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            to = Mathf.Clamp(to, 0f, FullDuration);
            Advance(position, to, withCallbacks);
            position = to;
            if (position >= FullDuration && !completed) {
                completed = true;
                onComplete?.Invoke();
                if (autoKill && parent == null) {
                    killed = true;
                }
            }
        }

        internal virtual void Startup() { }

        internal abstract void Advance(float from, float to, bool withCallbacks);

        /// <summary>The loop that a time falls in; the end of the last loop belongs to it.</summary>
        internal int LoopAt(float time)
        {
            var loop = duration > 0f ? (int) Mathf.Floor(time / duration) : 0;
            return loops < 0 ? loop : Math.Min(loop, loops - 1);
        }

        /// <summary>The eased share of one loop that a time on the timeline has reached.</summary>
        internal float EasedAt(float time)
        {
            var loop = LoopAt(time);
            var local = time - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) {
                local = duration - local;
            }
            var share = duration > 0f ? local / duration : 1f;
            return ease == Ease.INTERNAL_Custom && easeCurve != null ? easeCurve.Evaluate(share) : Easing.Evaluate(ease, share);
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
    }

    /// <summary>A tween of one value from its start (read when the tween starts, or given) to its end.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Core.DOGetter<T> getter;
        private readonly Core.DOSetter<T> setter;
        private readonly T end;
        private readonly Func<T, T, float, T> lerp;
        private T start;
        private bool hasStart;

        internal TweenerCore(Core.DOGetter<T> getter, Core.DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            start = (T) newStartValue;
            hasStart = true;
            if (newDuration > 0f) {
                duration = newDuration;
            }
            return this;
        }

        internal override void Startup()
        {
            if (!hasStart) {
                start = getter();
                hasStart = true;
            }
        }

        internal override void Advance(float from, float to, bool withCallbacks) { setter(lerp(start, end, EasedAt(to))); }
    }

    /// <summary>Tweens and callbacks placed on one timeline, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastStart;

        internal void Insert(float at, Tween tween)
        {
            DOTween.Adopt(tween, this);
            items.Add(new Item { at = at, tween = tween });
            lastStart = at;
            duration = Math.Max(duration, at + tween.delay + tween.FullDuration);
        }

        internal void Insert(float at, TweenCallback callback, bool first = false)
        {
            items.Insert(first ? 0 : items.Count, new Item { at = at, callback = callback });
            duration = Math.Max(duration, at);
        }

        internal void Join(Tween tween) { Insert(lastStart, tween); }

        internal override void Rewind()
        {
            base.Rewind();
            RewindItems();
        }

        private void RewindItems()
        {
            foreach (var item in items.AsEnumerable().Reverse()) {
                item.fired = false;
                if (item.tween != null && item.tween.started) {
                    item.tween.Goto(0f, false);
                    item.tween.Rewind();
                }
            }
        }

        internal override void Advance(float from, float to, bool withCallbacks)
        {
            for (var loop = LoopAt(from); loop < LoopAt(to); loop++) {
                Render(duration, withCallbacks);
                RewindItems();
            }
            Render(to - LoopAt(to) * duration, withCallbacks);
        }

        private void Render(float local, bool withCallbacks)
        {
            foreach (var item in items.OrderBy(i => i.at).ToArray()) {
                if (item.callback != null && !item.fired && item.at <= local) {
                    item.fired = true;
                    if (withCallbacks) {
                        item.callback();
                    }
                }
                var inner = local - item.at - (item.tween?.delay ?? 0f);
                if (item.tween != null && inner >= 0f && (item.tween.fullPosition < item.tween.FullDuration || !item.tween.started)) {
                    item.tween.Goto(inner, withCallbacks);
                }
            }
        }
    }
}
