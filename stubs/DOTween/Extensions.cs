// Stand-in for DOTween: the settings and control extension methods on tweens, and the Transform/Material shortcuts (DOMove, DOScale, DOPath, DOFloat, DOKill...).
using System;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Append(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Join(t);
            return s;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        // Only absolute from-values are supported (src passes isRelative: false).
        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            t.MakeFrom();
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>
        /// Only the overload without an overshoot or period argument exists here, so Back curves
        /// keep a fixed overshoot, unlike DOTween's SetEase(ease, overshoot).
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // The target that DOTween.Kill(target) and DOKill find the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    // Control calls act on top-level tweens; a tween inside a Sequence is driven by its Sequence.
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active && t.owner == null) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && t.owner == null && !(t.isComplete && !t.isBackwards)) t.isPlaying = true;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!t.active || t.owner != null) return;
            t.DoRewind(includeDelay);
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.isPlaying = true;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!t.active || t.owner != null) return;
            t.DoRewind(includeDelay);
        }

        public static void TogglePause(this Tween t)
        {
            if (!t.active || t.owner != null) return;
            if (t.isPlaying) t.isPlaying = false;
            else t.Play();
        }

        /// <summary>
        /// These two are internal in this stub, whereas DOTween exposes PlayForward and
        /// PlayBackwards as public extension methods on any tween.
        /// </summary>
        internal static void PlayForward(this Tween t)
        {
            if (!t.active || t.owner != null) return;
            t.isBackwards = false;
            t.Play();
        }

        internal static void PlayBackwards(this Tween t)
        {
            if (!t.active || t.owner != null || t.position <= 0f) return;
            t.isBackwards = true;
            t.isComplete = false;
            t.isPlaying = true;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(target, () => target.GetFloat(property),
                v => target.SetFloat(property, v), endValue, duration, Values.Same, Values.Lerp);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Values.VectorTween(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Values.VectorTween(target, () => target.position, v =>
            {
                Vector3 p = target.position;
                p.y = Snap(v, snapping).y;
                target.position = p;
            }, new Vector3(0f, endValue, 0f), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Values.VectorTween(target, () => target.localPosition, v =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(v, snapping).y;
                target.localPosition = p;
            }, new Vector3(0f, endValue, 0f), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Values.VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Values.VectorTween(target, () => target.localScale, v =>
            {
                Vector3 s = target.localScale;
                s.x = v.x;
                target.localScale = s;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Values.VectorTween(target, () => target.localScale, v =>
            {
                Vector3 s = target.localScale;
                s.y = v.y;
                target.localScale = s;
            }, new Vector3(0f, endValue, 0f), duration);
        }

        // The path starts where the transform is when the tween starts and passes through each waypoint (Catmull-Rom).
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored here. DOTween uses resolution to
            // subdivide curved paths and pathMode for orientation, and it offers other path types;
            // this stub does none of that.
            Path p = new Path(path);
            return new TweenerCore<Vector3, Path, PathOptions>(target, () => target.position, v => target.position = v, p, duration,
                v => p.From(v), (a, b, t) => b.Evaluate(t));
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            if (!snapping) return v;
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }
}
