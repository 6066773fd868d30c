// Stand-in for DOTween: the DOTween entry points (To, ToAlpha, Sequence, Kill, PlayingTweens) and the manager that advances every tween on the engine stand-in's frame tick.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, Values.Same, Values.Lerp);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return new TweenerCore<int, int, NoOptions>(null, getter, setter, endValue, duration, Values.Same, Values.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Values.Alpha(null, getter, setter, endValue, duration);
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            TweenManager.Track(s);
            return s;
        }

        // Kills every tween (nested ones included) whose target is targetOrId, or the tween itself when one is passed.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int count = 0;
            foreach (Tween t in TweenManager.Snapshot())
            {
                // Only targets and the tween itself match here, unlike DOTween, whose Kill also
                // matches ids set with SetId.
                if (t.active && (ReferenceEquals(t.target, targetOrId) || ReferenceEquals(t, targetOrId)))
                {
                    t.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        // The playing top-level tweens; null when none plays.
        public static List<Tween> PlayingTweens()
        {
            List<Tween> playing = new List<Tween>();
            foreach (Tween t in TweenManager.Snapshot())
            {
                if (t.active && t.owner == null && t.isPlaying) playing.Add(t);
            }
            return playing.Count == 0 ? null : playing;
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;

        internal static void Track(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                StubHost.FrameTick += Update;
                StubHost.WorldReset += Clear;
            }
            _tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            _tweens.Remove(t);
        }

        internal static Tween[] Snapshot()
        {
            return _tweens.ToArray();
        }

        private static void Update()
        {
            Tween[] tweens = Snapshot();
            foreach (Tween t in tweens)
            {
                UnityEngine.Object o = t.target as UnityEngine.Object;
                if (t.active && !ReferenceEquals(o, null) && o == null) t.DoKill(false);
            }
            foreach (Tween t in tweens)
            {
                if (!t.active || t.owner != null || !t.isPlaying) continue;
                try
                {
                    // Only each tween's own timeScale is applied; DOTween's global
                    // DOTween.timeScale, which the library multiplies in as well, does not exist
                    // in this stub.
                    t.Step(Time.deltaTime * t.timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.DoKill(false);
                }
            }
        }

        private static void Clear()
        {
            foreach (Tween t in _tweens)
            {
                t.active = false;
                t.isPlaying = false;
            }
            _tweens.Clear();
        }
    }

    // How each value type is read from a target, interpolated and turned into a tween.
    internal static class Values
    {
        internal static T Same<T>(T v)
        {
            return v;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static int Lerp(int a, int b, float t)
        {
            return (int)Math.Round(a + (b - a) * (double)t);
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> VectorTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, Same, Lerp);
        }

        internal static TweenerCore<Color, Color, ColorOptions> ColorTween(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, getter, setter, endValue, duration, Same, Lerp);
        }

        // Only the alpha moves; the colour keeps whatever red, green and blue the target has at each step.
        internal static TweenerCore<Color, Color, ColorOptions> Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endAlpha, float duration)
        {
            Color end = getter();
            end.a = endAlpha;
            return ColorTween(target, getter, v =>
            {
                Color c = getter();
                c.a = v.a;
                setter(c);
            }, end, duration);
        }
    }
}
