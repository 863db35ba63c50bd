// Stand-in for DOTween's entry points (DG.Tweening): DOTween.To/ToAlpha/Sequence, the Ease
// equations and the settings extensions. As in DOTween, a hidden "[DOTween]" object kept across
// scene loads advances every running tween from its Update.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        /// <summary>
        /// DOTween also has Flash, InFlash, OutFlash and InOutFlash eases, which this stub lacks.
        /// </summary>
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, INTERNAL_Zero, INTERNAL_Custom
    }

    internal static class Easing
    {
        /// <summary>
        /// Each family is given by its "in" curve; "out" mirrors it and "in-out" joins both halves.
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (ease < Ease.InSine || ease > Ease.InOutBounce) {
                return ease == Ease.INTERNAL_Zero ? 1f : t;
            }
            var family = (ease - Ease.InSine) / 3;
            switch ((ease - Ease.InSine) % 3) {
            case 0:
                return In(family, t);
            case 1:
                return 1f - In(family, 1f - t);
            default:
                return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        private static float In(int family, float t)
        {
            switch (family) {
            case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case 1: return t * t;
            case 2: return t * t * t;
            case 3: return t * t * t * t;
            case 4: return t * t * t * t * t;
            case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case 6: return 1f - Mathf.Sqrt(1f - t * t);
            case 7: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
            case 8: return t * t * (2.70158f * t - 1.70158f);
            default: return 1f - BounceOut(1f - t);
            }
        }

        private static float BounceOut(float t)
        {
            if (t < 1f / 2.75f) {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f) {
                return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            }
            if (t < 2.5f / 2.75f) {
                return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            }
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        private static readonly List<Tween> running = new List<Tween>();
        private static GameObject runner;

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return To(getter, setter, endValue, duration, Mathf.LerpUnclamped); }

        /// <summary>A "virtual" tween: a value that only the setter receives, from start to end.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) { return To(() => startValue, setter, endValue, duration); }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) { return To(getter, setter, endValue, duration, Vector2.LerpUnclamped); }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) { return To(getter, setter, endValue, duration, Vector3.LerpUnclamped); }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) { return To(getter, setter, endValue, duration, Color.LerpUnclamped); }

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(getter, setter, default(Color), duration, (a, b, t) => new Color(a.r, a.g, a.b, Mathf.LerpUnclamped(a.a, endValue, t)));
        }

        internal static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            return Add(new TweenerCore<T>(getter, setter, endValue, duration, lerp));
        }

        private static T Add<T>(T tween) where T : Tween
        {
            if (!runner) {
                runner = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runner);
                runner.AddComponent<DOTweenComponent>();
            }
            running.Add(tween);
            return tween;
        }

        /// <summary>A tween placed in a sequence runs on the sequence's time, not on its own.</summary>
        internal static void Adopt(Tween tween, Sequence parent)
        {
            tween.parent = parent;
            running.Remove(tween);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in running.ToArray()) {
                tween.Update(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
            running.RemoveAll(t => t.killed);
        }

        internal static void Clear() { running.Clear(); }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() { DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime); }

        private void OnDestroy() { DOTween.Clear(); }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Unlike DOTween, these setters skip neither a null tween nor a killed one: here a null t
        /// throws, and a killed tween is still changed.
        /// </summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }

        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = Ease.INTERNAL_Custom;
            t.easeCurve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Insert(s.duration, t); return s; }

        public static Sequence Join(this Sequence s, Tween t) { s.Join(t); return s; }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.Insert(atPosition, callback); return s; }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback) { s.Insert(0f, callback, true); return s; }
    }
}
