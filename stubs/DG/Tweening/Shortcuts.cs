// Stand-in for DOTween's shortcut extensions: the DO... tweens of Transform, RectTransform,
// CanvasGroup and UI graphics that the game starts.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOMove also takes an optional snapping flag; this stub has only the
        /// two-argument form.
        /// </summary>
        public static Tween DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.position, v => t.position = v, endValue, duration);
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tween DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        // Each axis turns the short way round.
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Tween.To(t, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration,
                (a, b, k) => a + new Vector3(Short(b.x - a.x), Short(b.y - a.y), Short(b.z - a.z)) * k, (a, b) => a + b);
        }

        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return F(t, () => t.localPosition.y, y =>
            {
                var p = t.localPosition;
                p.y = y;
                t.localPosition = p;
            }, endValue, duration);
        }

        static float Short(float d) => ((d % 360) + 540) % 360 - 180;

        internal static Tween V3(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Tween.To(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }

        internal static Tween F(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return Tween.To(target, get, set, end, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.F(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.F(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tween DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tween.To(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.F(target, () => target.fillAmount, f => target.fillAmount = f,
                Mathf.Clamp01(endValue), duration);
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tween.To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                Vector2.LerpUnclamped, (a, b) => a + b);
        }

        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.F(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(snapping ? MathF.Round(x) : x, target.anchoredPosition.y),
                endValue, duration);
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.F(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? MathF.Round(y) : y),
                endValue, duration);
        }
    }
}
