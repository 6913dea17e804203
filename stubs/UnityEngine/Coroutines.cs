// Stand-in for UnityEngine (Unity engine): coroutines and the yield instructions (WaitForSeconds, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal bool m_Done;
        internal CoroutinePhase m_WaitPhase;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal object m_WaitOn;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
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

    /// <summary>An operation that finishes over frames; a coroutine that yields it waits for isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        float m_Progress;
        Action<AsyncOperation> m_Completed;
        internal Func<bool> m_CanFinish;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } internal set { m_Progress = value; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (m_IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
        // Marks the operation done; the completed event is raised on the engine's thread, in the next frame when called from elsewhere.
        internal void Finish()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            var c = m_Completed; m_Completed = null;
            if (c == null) return;
            if (Engine.IsMainThread) { try { c(this); } catch (Exception e) { Debug.LogException(e); } }
            else Engine.PostToMain(() => c(this));
        }
    }

    internal enum CoroutinePhase { Update, FixedUpdate, EndOfFrame, Seconds, Coroutine, Async }

    // The coroutine scheduler: a coroutine runs at once up to its first yield, then resumes in the phase its yield asks for.
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        public static void Run(CoroutinePhase phase)
        {
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { Kill(co); continue; }
                bool ready;
                switch (co.m_WaitPhase)
                {
                    case CoroutinePhase.Update: ready = phase == CoroutinePhase.Update && Time.frameCount >= co.m_ResumeFrame; break;
                    case CoroutinePhase.Seconds: ready = phase == CoroutinePhase.Update && Time.frameCount >= co.m_ResumeFrame && Time.time >= co.m_ResumeTime; break;
                    case CoroutinePhase.FixedUpdate: ready = phase == CoroutinePhase.FixedUpdate; break;
                    case CoroutinePhase.EndOfFrame: ready = phase == CoroutinePhase.EndOfFrame; break;
                    case CoroutinePhase.Async: ready = phase == CoroutinePhase.Update && ((AsyncOperation)co.m_WaitOn).isDone; break;
                    case CoroutinePhase.Coroutine: ready = false; break;
                    default: ready = false; break;
                }
                if (ready) Advance(co);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                co.m_WaitOn = null;
                switch (cur)
                {
                    case WaitForSeconds w: co.m_WaitPhase = CoroutinePhase.Seconds; co.m_ResumeTime = Time.time + w.m_Seconds; co.m_ResumeFrame = Time.frameCount + 1; return;
                    case WaitForEndOfFrame _: co.m_WaitPhase = CoroutinePhase.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.m_WaitPhase = CoroutinePhase.FixedUpdate; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_WaitPhase = CoroutinePhase.Coroutine; co.m_WaitOn = other; other.m_Waiters.Add(co); return;
                    case AsyncOperation op:
                        co.m_WaitPhase = CoroutinePhase.Async; co.m_WaitOn = op; return;
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    default: co.m_WaitPhase = CoroutinePhase.Update; co.m_ResumeFrame = Time.frameCount + 1; return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Running.Remove(co);
            var waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (var w in waiters)
                if (!w.m_Done && ReferenceEquals(w.m_WaitOn, co) && !w.m_Owner.m_Destroyed) { w.m_WaitOn = null; Advance(w); }
        }
        static void Kill(Coroutine co) { co.m_Done = true; s_Running.Remove(co); }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in s_Running.ToArray()) if (ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Root, routine)) Kill(co);
        }
        public static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null) return;
            if (ReferenceEquals(routine.m_Owner, owner)) Kill(routine);
        }
        public static void Stop(MonoBehaviour owner, string method)
        {
            foreach (var co in s_Running.ToArray()) if (ReferenceEquals(co.m_Owner, owner) && co.m_Method == method) Kill(co);
        }
        public static void StopFor(MonoBehaviour owner) { foreach (var co in s_Running.ToArray()) if (ReferenceEquals(co.m_Owner, owner)) Kill(co); }
        public static void StopFor(GameObject go) { foreach (var co in s_Running.ToArray()) if (ReferenceEquals(co.m_Owner.m_GameObject, go)) Kill(co); }
        public static void Clear() { foreach (var co in s_Running) co.m_Done = true; s_Running.Clear(); }
    }
}
