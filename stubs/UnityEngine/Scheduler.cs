// Stand-in for Unity's coroutine and delayed-call scheduler. A coroutine runs at once up to its first yield,
// then resumes by what it yielded: null (next frame, after Update), WaitForSeconds (game time), WaitForEndOfFrame
// (after LateUpdate), a Coroutine or IEnumerator (when that one ends), an AsyncOperation (when it is done).
// Coroutines stop when their script's object is destroyed or deactivated; Invoke/InvokeRepeating calls stop
// when their script is destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Operation }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        internal Wait wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal AsyncOperation operation;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
        public WaitForEndOfFrame()
        {
        }
    }

    internal static class Scheduler
    {
        sealed class DelayedCall
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float repeatRate;   // < 0: once
            internal int setFrame;
        }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<DelayedCall> calls = new List<DelayedCall>();

        // The frame a yield belongs to: the current one, or between frames the last one run.
        static int CurrentFrame { get { return Time.s_FrameCount; } }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = IteratorName(routine) };
            running.Add(c);
            Advance(c);
            return c;
        }

        // The iterator method's name, from the compiler's class name "<ShowTextLabel>d__12".
        static string IteratorName(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int open = n.IndexOf('<'), close = n.IndexOf('>');
            return open >= 0 && close > open ? n.Substring(open + 1, close - open - 1) : n;
        }

        static void Advance(Coroutine c)
        {
            if (c.finished) return;
            if (c.owner.m_Destroyed || !c.owner.m_GameObject.activeInHierarchy)
            {
                Kill(c);
                return;
            }
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.ReportException(e, "coroutine " + c.owner.GetType().Name + "." + c.methodName + " on " + c.owner.name);
                more = false;
            }
            if (c.finished) return;   // stopped from inside
            if (!more)
            {
                Finish(c);
                return;
            }
            c.yieldFrame = CurrentFrame;
            object y = c.routine.Current;
            if (y is WaitForSeconds)
            {
                c.wait = Coroutine.Wait.Seconds;
                c.resumeAt = Time.s_Time + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.wait = Coroutine.Wait.EndOfFrame;
            }
            else if (y is IEnumerator || y is Coroutine)
            {
                Coroutine child = y as Coroutine ?? Start(c.owner, (IEnumerator)y);
                if (child == null || child.finished)
                {
                    c.wait = Coroutine.Wait.NextFrame;
                }
                else
                {
                    c.wait = Coroutine.Wait.Routine;
                    child.waiters.Add(c);
                }
            }
            else if (y is AsyncOperation)
            {
                c.wait = Coroutine.Wait.Operation;
                c.operation = (AsyncOperation)y;
            }
            else
            {
                c.wait = Coroutine.Wait.NextFrame;
            }
        }

        static void Finish(Coroutine c)
        {
            Kill(c);
            foreach (Coroutine w in c.waiters.ToArray())
                if (!w.finished && w.wait == Coroutine.Wait.Routine) Advance(w);
            c.waiters.Clear();
        }

        static void Kill(Coroutine c)
        {
            c.finished = true;
            running.Remove(c);
        }

        // After Update: coroutines whose wait is over, then the delayed calls that are due.
        internal static void RunDue()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.finished || c.yieldFrame >= CurrentFrame) continue;
                bool due = false;
                switch (c.wait)
                {
                    case Coroutine.Wait.NextFrame: due = true; break;
                    case Coroutine.Wait.Seconds: due = Time.s_Time + 1e-6 >= c.resumeAt; break;
                    case Coroutine.Wait.Operation: due = c.operation == null || c.operation.isDone; break;
                }
                if (due) Advance(c);
            }

            foreach (DelayedCall d in calls.ToArray())
            {
                if (!calls.Contains(d)) continue;
                if (d.owner.m_Destroyed)
                {
                    calls.Remove(d);
                    continue;
                }
                if (d.setFrame >= CurrentFrame || Time.s_Time + 1e-6 < d.due) continue;
                if (d.repeatRate < 0f) calls.Remove(d);
                else d.due += d.repeatRate;
                MethodInfo m = Messages.Find(d.owner.GetType(), d.methodName);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + d.owner.GetType().Name + "." + d.methodName + " couldn't be called.");
                else
                    Messages.Call(d.owner, m, null);
            }
        }

        // After LateUpdate: the coroutines waiting for the end of the frame.
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.finished && c.wait == Coroutine.Wait.EndOfFrame) Advance(c);
        }

        /// <summary>
        /// Matches coroutines by the iterator method's name however they were started, while
        /// Unity's StopCoroutine with a string stops only the coroutines that were started by that
        /// method's name.
        /// </summary>
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.owner, owner) && c.methodName == methodName) Kill(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.owner, owner)) Kill(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            if (repeatRate == 0f)
            {
                Debug.LogError("InvokeRepeating: the repeat rate of " + methodName + " must be greater than zero.");
                return;
            }
            calls.Add(new DelayedCall
            {
                owner = owner,
                methodName = methodName,
                due = Time.s_Time + time,
                repeatRate = repeatRate,
                setFrame = CurrentFrame
            });
        }

        // A destroyed script's coroutines and delayed calls.
        internal static void Forget(MonoBehaviour owner)
        {
            StopAll(owner);
            calls.RemoveAll(d => ReferenceEquals(d.owner, owner));
        }

        internal static void Reset()
        {
            foreach (Coroutine c in running) c.finished = true;
            running.Clear();
            calls.Clear();
        }
    }
}
