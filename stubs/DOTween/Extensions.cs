// Stand-in for DOTween (DG.Tweening): the chained settings and the shortcuts (DOScale, DOMove,
// DOFade...) the game calls; a shortcut's target is the component it was called on. See README.md.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // -1 loops forever. Every caller here asks for Yoyo loops.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween { t.paused = true; return t; }

        // Resuming a started tween calls its OnPlay again.
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.paused) return t;
            t.paused = false;
            if (t.started && t.active) DOTween.Call(t.onPlay);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        internal static readonly Func<float, float, float, float> F = (a, b, t) => a + (b - a) * t;
        private static readonly Func<Vector3, Vector3, float, Vector3> V3 = (a, b, t) => a + (b - a) * t;
        private static readonly Func<Color, Color, float, Color> C = (a, b, t) => a + (b - a) * t;

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, V3, target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Snapping is never asked for here.
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration, V3, target);

        /// <summary>
        /// snapping is ignored here, as in DOMove; DOTween rounds the values to whole numbers when
        /// it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping) =>
            DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration, V3, target);

        // Shakes the scale around its start by punch, fading out, and ends at the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, punch, duration,
                (start, p, t) => start + p * (MathF.Sin(t * MathF.PI * vibrato) * (1 - t)), target).SetEase(Ease.Linear);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.To<Vector3>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, V3, target);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, F, target);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, F, target);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, F, target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration, C, target);

        public static Tweener DOColor(this Camera target, Color endValue, float duration) =>
            DOTween.To(() => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, C, target);
    }
}
