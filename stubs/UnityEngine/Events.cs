// Stand-in for UnityEngine.Events (Unity engine): UnityAction and UnityEvent calling their runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// UnityEvent and its generic forms keep runtime listeners in UnityEventBase and call them
    /// through Invoke; unlike Unity, which also serializes and invokes listeners set in the
    /// Inspector, events here never have persistent listeners, so GetPersistentEventCount is always
    /// zero and the three index-based persistent methods throw ArgumentOutOfRangeException for any
    /// index.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    /// <summary>
    /// The listeners added at run time (AddListener). They are not serialized, so a copy made by Instantiate starts
    /// with none, as in Unity. Invoke calls the listeners present when it starts, in the order they were added.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase : ISerializationCallbackReceiver
    {
        [NonSerialized] List<Delegate> m_Calls_;
        List<Delegate> m_Calls { get { return m_Calls_ ?? (m_Calls_ = new List<Delegate>()); } }

        protected void AddCall(Delegate d) { if (d == null) throw new ArgumentNullException("call"); m_Calls.Add(d); }
        protected void RemoveCall(Delegate d)
        {
            if (d == null) return;
            m_Calls.RemoveAll(c => c.Method == d.Method && ReferenceEquals(c.Target, d.Target));
        }
        protected Delegate[] Calls() { return m_Calls.ToArray(); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public int GetPersistentEventCount() { return 0; }
        public string GetPersistentMethodName(int index) { throw new ArgumentOutOfRangeException("index"); }
        public Object GetPersistentTarget(int index) { throw new ArgumentOutOfRangeException("index"); }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { throw new ArgumentOutOfRangeException("index"); }
        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes) { return obj?.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null); }
        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() { }
        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Calls()) c(arg0, arg1, arg2); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (UnityAction<T0, T1, T2, T3> c in Calls()) c(arg0, arg1, arg2, arg3); }
    }
}
