// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction and the Wait* instructions, and the
// stepping of a coroutine (nested enumerators run in place; a yielded Coroutine is waited for).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate, EndOfFrame, Other }

        internal readonly MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal bool m_Done;
        bool m_Threw;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        Wait m_Wait;
        object m_WaitFor;
        int m_YieldFrame;
        float m_ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
            m_MethodName = methodName;
        }

        internal IEnumerator RootRoutine { get { IEnumerator last = null; foreach (var e in m_Stack) last = e; return last; } }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            Lifecycle.s_AnyCoroutineEnded = true;
            m_Stack.Clear();
            if (m_Owner != null) m_Owner.m_Coroutines.Remove(this);
        }

        // Ends the coroutine and resumes its waiters; one that threw stops them instead, as Unity does.
        void Finish(bool threw = false)
        {
            Stop();
            m_Threw = threw;
            foreach (var w in m_Waiters.ToArray()) if (!w.m_Done) { if (threw) w.Finish(true); else w.Step(); }
            m_Waiters.Clear();
        }

        internal bool ReadyIn(Wait phase)
        {
            if (m_Wait != phase) return phase == Wait.Frame && m_Wait == Wait.Other && OtherReady();
            if (phase == Wait.EndOfFrame) return true;
            if (phase == Wait.FixedUpdate) return true;
            return Time.frameCount > m_YieldFrame && Time.time >= m_ResumeTime;
        }

        bool OtherReady()
        {
            if (m_WaitFor is AsyncOperation op) return op.isDone;
            return false; // a waited-for Coroutine resumes this one when it finishes
        }

        // Runs the coroutine until its next yield.
        internal void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                    Finish(true);
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                var y = top.Current;
                m_WaitFor = y;
                m_YieldFrame = Time.frameCount;
                m_ResumeTime = float.NegativeInfinity;
                switch (y)
                {
                    case WaitForSeconds w:
                        m_Wait = Wait.Frame;
                        m_ResumeTime = Time.time + w.m_Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        m_Wait = Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        m_Wait = Wait.EndOfFrame;
                        return;
                    case Coroutine c:
                        if (c.m_Threw) { Finish(true); return; }
                        if (c.m_Done) continue;
                        m_Wait = Wait.Other;
                        c.m_Waiters.Add(this);
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        m_Wait = Wait.Other;
                        return;
                    case IEnumerator nested: // includes CustomYieldInstruction (WaitUntil, WaitWhile, WaitForSecondsRealtime)
                        m_Stack.Push(nested);
                        continue;
                    default:
                        m_Wait = Wait.Frame;
                        return;
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Waits while keepWaiting is true; checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_WaitUntil) return true;
                m_WaitUntil = -1f;
                return false;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // A background operation (scene load/unload, asset unload) that completes over the following frames.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
        }
    }
}
