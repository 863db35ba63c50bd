// Stand-in for DOTween's shortcut extensions (DG.Tweening): ShortcutExtensions on Transform and the
// DOTween46 module's ShortcutExtensions46 on Unity UI (Graphic, CanvasGroup, RectTransform).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) { return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target); }

        /// <summary>
        /// DOTween's DOLocalRotate also takes a RotateMode and by default turns the short way. This
        /// stub lerps each Euler angle on its own, so going from 350 to 10 degrees turns back
        /// through 180.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) { return DOTween.To(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration).SetTarget(target); }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target); }

        /// <summary>
        /// elasticity is ignored in this stub, while DOTween uses it to scale the punch's swing
        /// back.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Wobble(() => target.localPosition, x => target.localPosition = x, duration, t => punch * Punch(t, vibrato)).SetTarget(target); }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Wobble(() => target.localEulerAngles, x => target.localEulerAngles = x, duration, t => punch * Punch(t, vibrato)).SetTarget(target); }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) { return Wobble(() => target.localScale, x => target.localScale = x, duration, t => punch * Punch(t, vibrato)).SetTarget(target); }

        /// <summary>
        /// randomness is ignored: DOTween shakes in random directions, but this stub follows fixed
        /// sine curves in x and y, so the same call always gives the same motion.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f) { return Wobble(() => target.localPosition, x => target.localPosition = x, duration, t => Shake(t, strength, vibrato)).SetTarget(target); }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f) { return Wobble(() => target.localEulerAngles, x => target.localEulerAngles = x, duration, t => Shake(t, strength, vibrato)).SetTarget(target); }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f) { return Wobble(() => target.localScale, x => target.localScale = x, duration, t => Shake(t, strength, vibrato)).SetTarget(target); }

        /// <summary>
        /// Moves a value around where it stood when the tween started, by an offset that dies away
        /// to nothing at the end.
        /// </summary>
        private static Tweener Wobble(Func<Vector3> get, Action<Vector3> set, float duration, Func<float, Vector3> offset)
        {
            var origin = Vector3.zero;
            return DOTween.To(() => { origin = get(); return 0f; }, t => set(origin + offset(t)), 1f, duration).SetEase(Ease.Linear);
        }

        private static float Punch(float t, int vibrato) { return Mathf.Sin(t * vibrato * Mathf.PI) * (1f - t); }

        private static Vector3 Shake(float t, float strength, int vibrato)
        {
            return new Vector3(Mathf.Sin(t * vibrato * 12.9898f), Mathf.Sin(t * vibrato * 78.233f), 0f) * strength * (1f - t);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) { return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target); }

        public static Tweener DOFade(this Graphic target, float endValue, float duration) { return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) { return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target); }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration).SetTarget(target);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration) { return DOTween.To(() => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration).SetTarget(target); }
    }
}
