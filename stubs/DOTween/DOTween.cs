// Stand-in for DOTween's static DOTween class, its settings and query extensions and the shortcut extensions the
// game calls (Transform.DOMove, ScrollRect.DOHorizontalNormalizedPos).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int>(getter, setter, endValue, duration, null,
                (a, b, r) => (int) Math.Round(a + (b - a) * (double) r));
        }

        public static bool IsTweening(object targetOrId)
        {
            // Here only a tween's target is matched, by reference; DOTween also matches tweens by
            // their id.
            return TweenManager.HasActive(targetOrId);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            // This stub always applies the flag, while DOTween ignores it once the tween has
            // started.
            t.autoKill = autoKillOnCompletion;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.playing;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(() => target.position, v => target.position = v, endValue, duration, target,
                (a, b, r) => a + (b - a) * r);
        }

        public static TweenerCore<float> DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return new TweenerCore<float>(() => target.horizontalNormalizedPosition,
                v => target.horizontalNormalizedPosition = v, endValue, duration, target, (a, b, r) => a + (b - a) * r);
        }
    }
}
