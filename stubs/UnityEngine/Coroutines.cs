// Stand-in for the engine's coroutine scheduler and Invoke timers (UnityEngine.Coroutine); StubHost.Step drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Start pushes the routine onto a per-coroutine stack and runs it at once up to its first
    /// yield, whose value sets the wait kind, resume frame or scaled time that Ready later checks;
    /// a yielded IEnumerator is pushed and continued in the same step, and popping the last one
    /// finishes the coroutine. Run skips coroutines whose wait kind does not match its end-of-frame
    /// pass, and finishes those whose owner is destroyed or inactive. Invokes fire, by reflection,
    /// no earlier than the frame after they were set and once scaled time reaches their due time.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, ScaledTime, EndOfFrame, Custom, Async, Routine }

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int readyFrame;
        internal double resumeAt;
        internal object waitOn;
        internal Exception error;

        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        // A world reset keeps the coroutines of objects that outlive it (a [UnityTest] runner).
        internal static void Clear() { running.RemoveAll(co => !co.owner.gameObject.keepOnReset); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.root = routine;
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == (object)owner && ReferenceEquals(co.root, routine)) Finish(co);
            }
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (ReferenceEquals(co.owner, owner)) Finish(co);
            }
        }

        internal static bool Any(Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in running) if (!co.done && match(co)) return true;
            return false;
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        // Runs every coroutine whose wait is over; endOfFrame selects the WaitForEndOfFrame ones.
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if ((co.wait == Coroutine.Wait.EndOfFrame) != endOfFrame) continue;
                if (Ready(co)) Advance(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case Coroutine.Wait.EndOfFrame: return true;
                case Coroutine.Wait.NextFrame: return Time.frames >= co.readyFrame;
                case Coroutine.Wait.ScaledTime: return Time.frames >= co.readyFrame && Time.scaledTime >= co.resumeAt;
                case Coroutine.Wait.Custom: return !((CustomYieldInstruction)co.waitOn).keepWaiting;
                case Coroutine.Wait.Async: return ((AsyncOperation)co.waitOn).isDone;
                case Coroutine.Wait.Routine: return ((Coroutine)co.waitOn).done;
            }
            return true;
        }

        // Runs the coroutine to its next wait.
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    co.error = e;
                    Debug.LogException(e, co.owner);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                co.waitOn = y;
                co.readyFrame = Time.frames + 1;
                if (y is WaitForSeconds)
                {
                    co.wait = Coroutine.Wait.ScaledTime;
                    co.resumeAt = Time.scaledTime + ((WaitForSeconds)y).seconds;
                    return;
                }
                if (y is WaitForEndOfFrame) { co.wait = Coroutine.Wait.EndOfFrame; return; }
                if (y is CustomYieldInstruction)
                {
                    if (!((CustomYieldInstruction)y).keepWaiting) continue;
                    co.wait = Coroutine.Wait.Custom;
                    return;
                }
                if (y is AsyncOperation) { co.wait = Coroutine.Wait.Async; return; }
                if (y is Coroutine)
                {
                    if (((Coroutine)y).done) continue;
                    co.wait = Coroutine.Wait.Routine;
                    return;
                }
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = Coroutine.Wait.NextFrame;
                return;
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public int setFrame;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Clear() { entries.Clear(); }

        internal static void Add(MonoBehaviour target, string method, float delay)
        {
            entries.Add(new Entry { target = target, method = method, due = Time.scaledTime + delay, setFrame = Time.frames });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            entries.RemoveAll(e => ReferenceEquals(e.target, target) && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.target.destroyed) { entries.Remove(e); continue; }
                if (Time.frames <= e.setFrame || Time.scaledTime < e.due) continue;
                entries.Remove(e);
                MethodInfo m = Engine.FindMethod(e.target.GetType(), e.method, null);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Engine.Invoke(e.target, m, null);
            }
        }
    }
}
