// Stand-in for UnityEngine (Unity engine): MonoBehaviour (coroutines, Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started;

        public bool useGUILayout { get; set; } = true;
        /// <summary>
        /// A plain property in this stub; in Unity, setting runInEditMode makes the script's
        /// callbacks run in the Editor outside Play Mode.
        /// </summary>
        public bool runInEditMode { get; set; }
        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindRoutine(methodName, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        MethodInfo FindRoutine(string name, object value)
        {
            for (var t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == (value == null ? 0 : 1)) return m;
            return null;
        }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopFor(this); }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f) throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            Invokes.Add(this, methodName, time, repeatRate);
        }
        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking() { return Invokes.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
    }

    // Pending Invoke/InvokeRepeating calls, run after Update on the simulated clock.
    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour Target; public string Method; public float Due; public float Rate; public bool Dead; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        public static void Add(MonoBehaviour target, string method, float delay, float rate)
        {
            if (Engine.Find(target.GetType(), method) == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called."); return; }
            s_Entries.Add(new Entry { Target = target, Method = method, Due = Time.time + Math.Max(0f, delay), Rate = rate });
        }
        public static void Cancel(MonoBehaviour target, string method)
        {
            foreach (var e in s_Entries) if (ReferenceEquals(e.Target, target) && (method == null || e.Method == method)) e.Dead = true;
            s_Entries.RemoveAll(e => e.Dead);
        }
        public static bool IsInvoking(MonoBehaviour target, string method) { return s_Entries.Any(e => !e.Dead && ReferenceEquals(e.Target, target) && (method == null || e.Method == method)); }
        public static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (e.Dead) continue;
                if (e.Target.m_Destroyed) { e.Dead = true; continue; }
                if (e.Due > Time.time || !e.Target.m_GameObject.activeInHierarchy) continue;
                if (e.Rate > 0) e.Due += e.Rate; else e.Dead = true;
                Engine.Call(e.Target, e.Method);
            }
            s_Entries.RemoveAll(e => e.Dead);
        }
        public static void Clear() { s_Entries.Clear(); }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static ScriptableObject CreateInstance(string className)
        {
            var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className, false)).FirstOrDefault(x => x != null)
                ?? typeof(ScriptableObject).Assembly.GetTypes().FirstOrDefault(x => x.Name == className && typeof(ScriptableObject).IsAssignableFrom(x));
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public void SetDirty() { }
    }
}
