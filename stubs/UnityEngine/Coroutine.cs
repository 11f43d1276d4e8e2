// Stand-in for the Unity engine, which can't be had here: coroutines and the things they wait on,
// stepped once a frame by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_waitingOn;
        internal IEnumerator Routine { get; }
        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            Routine = routine;
            m_stack.Push(routine);
        }

        internal void Stop() { Done = true; }

        bool Waiting()
        {
            switch (m_waitingOn)
            {
                case null: return false;
                case WaitForSeconds w: return Time.time < w.Until;
                case WaitForSecondsRealtime w: return Time.unscaledTime < w.Until;
                case CustomYieldInstruction c: return c.keepWaiting;
                case Coroutine c: return !c.Done;
                case AsyncOperation a: return !a.isDone;
                case WWW w: return !w.isDone;
                default: return false;
            }
        }

        /// <summary>Runs the routine up to its next yield that waits; false once it has ended.</summary>
        internal bool Step()
        {
            if (Done) return false;
            if (Waiting()) return true;
            m_waitingOn = null;
            while (m_stack.Count > 0)
            {
                if (!m_owner || Done) { Done = true; return false; }
                IEnumerator top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Done = true; return false; }
                if (!moved) { m_stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (current is WaitForSeconds w) w.Until = Time.time + w.Seconds;
                if (current is WaitForSecondsRealtime r) r.Until = Time.unscaledTime + r.Seconds;
                m_waitingOn = current;
                return true;
            }
            Done = true;
            return false;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    /// <summary>
    /// Coroutine.Waiting does not check this or WaitForFixedUpdate, so in this stub a routine that
    /// yields either one resumes on its next step; Unity resumes it at the end of the same frame or
    /// after the next physics update.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSecondsRealtime(float time) { Seconds = time; Until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < Until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// In this stub progress is only ever 0 or 1, whereas Unity reports how far the load has
        /// got.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
