// Stand-in for DOTween: Tween, Tweener and Sequence, whose timing (delay, loops, direction, pause, kill, callbacks) is advanced by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween : ABSSequentiable
    {
        public float timeScale = 1f;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal Sequence owner;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isComplete;
        internal bool started;     // OnStart was called for the current run
        internal bool startupDone; // the start value was taken from the target
        internal float delayElapsed;
        internal float position;   // time past the delay, 0..FullDuration

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal abstract void Startup();
        internal abstract void Goto(float pos);
        internal abstract void RewindValues();
        internal virtual void OnKilled() { }

        internal void Begin()
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!started)
            {
                started = true;
                Call(onStart);
            }
        }

        // Advances a top-level tween by dt seconds.
        internal void Step(float dt)
        {
            if (isBackwards)
            {
                position -= dt;
                if (position <= 0f)
                {
                    position = 0f;
                    isPlaying = false;
                }
                Goto(position);
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Begin();
            if (!active || !isPlaying) return;
            position += dt;
            bool done = position >= FullDuration;
            if (done)
            {
                position = FullDuration;
                isComplete = true;
                isPlaying = false;
            }
            Goto(position);
            if (done && active && isComplete)
            {
                Call(onComplete);
                if (autoKill && active && isComplete && owner == null) DoKill(false);
            }
        }

        internal void DoRewind(bool includeDelay)
        {
            isPlaying = false;
            isBackwards = false;
            isComplete = false;
            started = false;
            position = 0f;
            if (includeDelay) delayElapsed = 0f;
            RewindValues();
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete && loops >= 0)
            {
                Begin();
                if (!active) return;
                isComplete = true;
                position = FullDuration;
                Goto(position);
                Call(onComplete);
                if (!active) return;
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            OnKilled();
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void Apply(float easedTime);
        internal abstract void MakeFrom();

        internal override void Goto(float pos)
        {
            float frac;
            if (duration <= 0f)
            {
                frac = isComplete || pos > 0f ? 1f : 0f;
            }
            else
            {
                int loop;
                float local;
                if (loops >= 0 && pos >= FullDuration)
                {
                    loop = loops - 1;
                    local = duration;
                }
                else
                {
                    loop = (int)(pos / duration);
                    local = pos - loop * duration;
                }
                frac = local / duration;
                if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            }
            Apply(EaseCurve.Evaluate(ease, frac));
        }

        internal override void RewindValues()
        {
            if (startupDone) Goto(0f);
        }
    }

    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public Tween tween;
            public float at;
            public bool done;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private float _lastAt;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween t, float at)
        {
            t.owner = this;
            t.isPlaying = false;
            _entries.Add(new Entry { tween = t, at = at });
            _lastAt = at;
            float end = at + t.delay + t.FullDuration;
            if (end > duration) duration = end;
        }

        internal void Append(Tween t)
        {
            Add(t, duration);
        }

        internal void Join(Tween t)
        {
            Add(t, _lastAt);
        }

        internal override void Startup() { }

        /// <summary>
        /// A Sequence's ease, loops and loop type are not applied here. Once pos reaches duration,
        /// children that are done stay at their ends for any further loops, and playing backwards
        /// does not move done children back. DOTween replays and reverses a Sequence's children and
        /// eases its timeline.
        /// </summary>
        internal override void Goto(float pos)
        {
            if (pos > duration) pos = duration;
            for (int i = 0; i < _entries.Count && active; i++)
            {
                Entry e = _entries[i];
                Tween t = e.tween;
                if (e.done || !t.active) continue;
                float local = pos - e.at - t.delay;
                if (local < 0f) continue;
                t.Begin();
                if (!t.active) continue;
                float full = t.FullDuration;
                if (local >= full)
                {
                    e.done = true;
                    t.isComplete = true;
                    t.position = full;
                    t.Goto(full);
                    Call(t.onComplete);
                }
                else
                {
                    t.position = local;
                    t.Goto(local);
                }
            }
        }

        internal override void RewindValues()
        {
            for (int i = _entries.Count - 1; i >= 0; i--)
            {
                Entry e = _entries[i];
                e.done = false;
                Tween t = e.tween;
                if (!t.active) continue;
                t.DoRewind(true);
            }
        }

        internal override void OnKilled()
        {
            foreach (Entry e in _entries) e.tween.DoKill(false);
        }
    }
}
