// Stand-in for UnityEngine (Unity engine): the player loop (Engine, a stand-in-only name) and Time, simulated frame by frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Runs the engine's frames: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destruction (objects switched on during a frame start before its LateUpdate or its end).</summary>
    public static class Engine
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Object> s_Loose = new List<Object>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Object> s_TearingDown = new HashSet<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly EngineSynchronizationContext s_Context = new EngineSynchronizationContext();
        static readonly object s_Lock = new object();
        static int s_MainThread;
        static bool s_InFrame;
        static float s_FixedAccumulator;

        // The thread that first uses the engine is its main thread until a frame runs elsewhere; async continuations posted there wait for a frame.
        static Engine()
        {
            s_MainThread = Thread.CurrentThread.ManagedThreadId;
            if (SynchronizationContext.Current == null) SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        /// <summary>Raised once per frame, after LateUpdate and the coroutines of the frame.</summary>
        public static event Action FrameUpdated;

        internal static bool IsMainThread { get { return s_MainThread == Thread.CurrentThread.ManagedThreadId; } }

        /// <summary>Runs <paramref name="count"/> frames of <paramref name="deltaTime"/> seconds each.</summary>
        public static void RunFrames(int count, float deltaTime = 1f / 60f) { for (int i = 0; i < count; i++) Step(deltaTime); }

        /// <summary>Runs one frame that advances the simulated clock by <paramref name="deltaTime"/> seconds.</summary>
        public static void Step(float deltaTime)
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
            s_MainThread = Thread.CurrentThread.ManagedThreadId;
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
            s_InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                SceneManagement.SceneManager.ProcessPending();
                RunStarts();
                s_FixedAccumulator += Time.deltaTime;
                int fixedSteps = 0;
                // At most eight FixedUpdate steps run in one frame, and any time still owed after
                // the eighth is dropped. Unity instead bounds this catch-up through
                // Time.maximumDeltaTime.
                while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0 && fixedSteps++ < 8)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.AdvanceFixed();
                    // During these FixedUpdate calls, Time.time and Time.deltaTime still hold the
                    // frame's values. Unity returns fixedTime and fixedDeltaTime from them inside
                    // FixedUpdate.
                    ForEachRunning("FixedUpdate");
                    Coroutines.Run(CoroutinePhase.FixedUpdate);
                }
                if (fixedSteps >= 8) s_FixedAccumulator = 0;
                s_Context.Drain();
                ForEachRunning("Update");
                Coroutines.Run(CoroutinePhase.Update);
                Invokes.Run();
                // Objects switched on during the frame start before its late update and its end, as in Unity.
                RunStarts();
                ForEachRunning("LateUpdate");
                try { FrameUpdated?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                Debug.FlushThreaded();
                RunStarts();
                Coroutines.Run(CoroutinePhase.EndOfFrame);
                ProcessDestroyQueue();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally { s_InFrame = false; }
        }

        /// <summary>For tests: destroys every object, stops all coroutines and invokes, and resets Time and the scenes.</summary>
        public static void Reset()
        {
            foreach (var go in s_GameObjects.ToArray()) if ((object)go.transform.m_Parent == null && !go.m_Destroyed) DestroyNow(go);
            foreach (var o in s_Loose.ToArray()) if (!o.m_Destroyed) DestroyNow(o);
            s_GameObjects.Clear(); s_Loose.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_DestroyQueue.Clear(); s_TearingDown.Clear();
            Coroutines.Clear(); Invokes.Clear(); s_Context.Clear();
            s_FixedAccumulator = 0; s_InFrame = false;
            Time.ResetClock();
            SceneManagement.SceneManager.ResetState();
            Input.ResetState();
            Debug.FlushThreaded();
        }

        /// <summary>Runs an action on the engine's thread at the start of the next frame's Update.</summary>
        internal static void PostToMain(Action action) { s_Context.Post(_ => action(), null); }

        // ---- registry ----
        internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }
        internal static void RegisterLoose(Object o) { s_Loose.Add(o); }
        internal static IEnumerable<GameObject> AllGameObjects() { return s_GameObjects.Where(g => !g.m_Destroyed).ToList(); }
        internal static bool InTeardown(Object o) { return s_TearingDown.Contains(o); }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type)) return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                return AllGameObjects().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).Cast<Object>().ToList();
            return s_Loose.Where(o => !o.m_Destroyed && type.IsInstanceOfType(o)).ToList();
        }
        internal static int RootIndex(Transform t) { var h = t.m_GameObject.m_SceneHandle; return s_GameObjects.Where(g => !g.m_Destroyed && (object)g.transform.m_Parent == null && g.m_SceneHandle == h).ToList().IndexOf(t.m_GameObject); }
        internal static void SetRootIndex(Transform t, int index)
        {
            var go = t.m_GameObject; var h = go.m_SceneHandle;
            s_GameObjects.Remove(go);
            var roots = s_GameObjects.Where(g => !g.m_Destroyed && (object)g.transform.m_Parent == null && g.m_SceneHandle == h).ToList();
            if (index < roots.Count && index >= 0) s_GameObjects.Insert(s_GameObjects.IndexOf(roots[index]), go); else s_GameObjects.Add(go);
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) { s_Behaviours.Add(mb); if (c.m_GameObject.activeInHierarchy) Refresh(mb); }
        }
        internal static void ComponentAddedQuiet(Component c) { if (c is MonoBehaviour mb) s_Behaviours.Add(mb); }
        internal static void RefreshBehaviour(Behaviour b) { if (b is MonoBehaviour mb) Refresh(mb); }
        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (var g in go.Walk(true).ToList())
            {
                if (!g.activeInHierarchy) Coroutines.StopFor(g);
                foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) Refresh(mb);
            }
        }
        static void Refresh(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            bool active = go.activeInHierarchy && !mb.m_Destroyed;
            if (active && !mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); if (mb.m_Destroyed) return; active = go.activeInHierarchy; }
            bool on = active && mb.m_Enabled;
            if (on && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                if (!mb.m_Started && !s_PendingStart.Contains(mb)) s_PendingStart.Add(mb);
                Call(mb, "OnEnable");
            }
            else if (!on && mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
        }
        static void RunStarts()
        {
            if (s_PendingStart.Count == 0) return;
            var list = s_PendingStart.ToArray();
            foreach (var mb in list)
            {
                if (mb.m_Destroyed) { s_PendingStart.Remove(mb); continue; }
                if (!mb.isActiveAndEnabled || mb.m_Started) continue;
                s_PendingStart.Remove(mb);
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }
        static void ForEachRunning(string method)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed && Find(mb.GetType(), method) != null) Call(mb, method);
        }
        internal static void Broadcast(string method, object arg)
        {
            foreach (var mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, method, arg);
        }

        internal static MethodInfo Find(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == (name == "OnApplicationPause" || name == "OnApplicationFocus" ? 1 : 0));
                s_Methods[(type, name)] = m;
                return m;
            }
        }
        // Calls a message method by name, as Unity does; an exception is logged and the caller goes on.
        internal static void Call(Object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var r = m.Invoke(target, args);
                if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb && !mb.m_Destroyed) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (ArgumentException e) { Debug.LogException(e, target); }
        }

        // Sends a message to the awake scripts of an active object (and of its active children when recursive), as Unity's transform and UI messages go.
        internal static void Notify(GameObject go, string message, bool recursive)
        {
            if ((object)go == null || go.m_Destroyed) return;
            foreach (var g in recursive ? go.Walk(false).ToList() : go.activeInHierarchy ? new List<GameObject> { go } : new List<GameObject>())
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && Find(mb.GetType(), message) != null) Call(mb, message);
        }
        internal static void ParentChanged(Transform t, Transform oldParent)
        {
            Notify(t.m_GameObject, "OnTransformParentChanged", true);
            Notify(t.m_GameObject, "OnCanvasHierarchyChanged", true);
            if ((object)oldParent != null && !oldParent.m_Destroyed) Notify(oldParent.m_GameObject, "OnTransformChildrenChanged", false);
            if ((object)t.m_Parent != null) Notify(t.m_Parent.m_GameObject, "OnTransformChildrenChanged", false);
        }
        // A rect changed size: its scripts hear OnRectTransformDimensionsChange, and so do the children stretched with it.
        internal static void DimensionsChanged(RectTransform rt)
        {
            Notify(rt.m_GameObject, "OnRectTransformDimensionsChange", false);
            foreach (var c in rt.m_Children.ToArray())
                if (c is RectTransform cr && !cr.m_Destroyed && (cr.anchorMin != cr.anchorMax)) DimensionsChanged(cr);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            lock (s_DestroyQueue) s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
        }
        static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, float>> due;
            lock (s_DestroyQueue)
            {
                due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
                s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
            }
            foreach (var p in due) if (!p.Key.m_Destroyed) DestroyNow(p.Key);
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || s_TearingDown.Contains(obj)) return;
            if (obj is GameObject go) { DestroyGameObject(go); return; }
            if (obj is Component c)
            {
                s_TearingDown.Add(c);
                try
                {
                    if (c is MonoBehaviour mb) { if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); } if (mb.m_Awoken) Call(mb, "OnDestroy"); Coroutines.StopFor(mb); Invokes.Cancel(mb, null); }
                    c.m_GameObject?.m_Components.Remove(c);
                    c.OnEngineDestroy();
                }
                finally { s_TearingDown.Remove(c); }
                return;
            }
            s_TearingDown.Add(obj);
            try { if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); } obj.OnEngineDestroy(); s_Loose.Remove(obj); }
            finally { s_TearingDown.Remove(obj); }
        }
        static void DestroyGameObject(GameObject go)
        {
            var all = go.Walk(true).ToList();
            foreach (var g in all) s_TearingDown.Add(g);
            try
            {
                var behaviours = all.SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in behaviours) if (mb.m_OnEnableCalled && !mb.m_Destroyed) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
                foreach (var mb in behaviours) if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                var tr = go.transform;
                if ((object)tr.m_Parent != null) { tr.m_Parent.m_Children.Remove(tr); var p = tr.m_Parent; tr.m_Parent = null; if (!p.m_Destroyed) foreach (var c in p.m_GameObject.m_Components.ToArray()) if (c is MonoBehaviour pmb && pmb.m_Awoken && !pmb.m_Destroyed) Call(pmb, "OnTransformChildrenChanged"); }
                foreach (var g in all)
                {
                    Coroutines.StopFor(g);
                    foreach (var c in g.m_Components) { if (c is MonoBehaviour mb) Invokes.Cancel(mb, null); c.OnEngineDestroy(); }
                    g.OnEngineDestroy();
                }
                s_GameObjects.RemoveAll(g => g.m_Destroyed);
            }
            finally { foreach (var g in all) s_TearingDown.Remove(g); }
        }
    }

    // Runs the continuations that async code posts (await) on the engine's thread during the next frame, as Unity does.
    sealed class EngineSynchronizationContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> m_Queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) { m_Queue.Enqueue((d, state)); }
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Engine.IsMainThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                Post(s => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
                if (error != null) throw new TargetInvocationException(error);
            }
        }
        public override SynchronizationContext CreateCopy() { return this; }
        internal void Drain()
        {
            int n = m_Queue.Count;
            while (n-- > 0 && m_Queue.TryDequeue(out var item))
            {
                try { item.Item1(item.Item2); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal void Clear() { while (m_Queue.TryDequeue(out _)) { } }
    }

    public static class Time
    {
        public static float time { get; private set; }
        /// <summary>
        /// Widened from the float clock, so it is no more precise than time. Unity keeps this clock
        /// in double precision.
        /// </summary>
        public static double timeAsDouble { get { return time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static double unscaledTimeAsDouble { get { return unscaledTime; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Returns the raw deltaTime. Unity's value is smoothed over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Advances only by the frame time passed to Step, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static double realtimeSinceStartupAsDouble { get { return realtimeSinceStartup; } }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// Stored but never applied, because Advance does not cap deltaTime by it. In Unity,
        /// deltaTime never exceeds this value.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float maximumParticleDeltaTime { get; set; } = 0.03f;
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        /// <summary>
        /// captureDeltaTime and captureFramerate are stored but ignored here. In Unity, a positive
        /// value fixes how much time each frame advances.
        /// </summary>
        public static float captureDeltaTime { get; set; }
        public static int captureFramerate { get; set; }
        /// <summary>
        /// Never becomes true in this stub, not even during FixedUpdate, where Unity reports true.
        /// </summary>
        public static bool inFixedTimeStep { get; private set; }
        static float s_TimeScale = 1f, s_LevelLoadTime;
        public static float timeScale { get { return s_TimeScale; } set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); s_TimeScale = value; } }

        internal static void Advance(float dt)
        {
            if (dt < 0) dt = 0;
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt; realtimeSinceStartup += dt;
            deltaTime = dt * s_TimeScale; time += deltaTime;
        }
        internal static void AdvanceFixed() { fixedTime += fixedDeltaTime; fixedUnscaledTime += fixedDeltaTime; }
        internal static void LevelLoaded() { s_LevelLoadTime = time; }
        internal static void ResetClock() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = fixedUnscaledTime = s_LevelLoadTime = 0; frameCount = 0; s_TimeScale = 1f; fixedDeltaTime = 0.02f; }
    }
}
