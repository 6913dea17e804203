// Stand-in for ByteSheep Advanced UnityEvent (ByteSheep.Events): AdvancedEvent and AdvancedEvent<T>, which call their listeners
// (AdvancedEvent also the persistent calls a prefab holds, copied with it).
using System;
using System.Collections.Generic;

namespace ByteSheep.Events
{
    [Serializable]
    public class AdvancedEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action listener) { if (listener != null) _listeners.Add(listener); }
        public void RemoveListener(Action listener) { _listeners.Remove(listener); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        /// <summary>
        /// A call the editor stores with the event (a stand-in-only name): the target's method by name, with an optional
        /// string argument. It is serialized, so a copy made by Instantiate calls the copy of its target.
        /// </summary>
        public void AddPersistentListener(UnityEngine.Object target, string method, string argument = null)
        {
            _persistentCalls.Add(new PersistentCall { Target = target, Method = method, Argument = argument });
        }

        /// <summary>Calls the persistent calls, then the listeners in the order they were added; one added or removed meanwhile counts from the next call.</summary>
        public void Invoke()
        {
            foreach (var call in _persistentCalls.ToArray())
                call.Target.GetType().GetMethod(call.Method, call.Argument == null ? Type.EmptyTypes : new[] { typeof(string) })
                    .Invoke(call.Target, call.Argument == null ? null : new object[] { call.Argument });
            foreach (var listener in _listeners.ToArray()) listener();
        }

        [UnityEngine.SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        [Serializable]
        private class PersistentCall
        {
            public UnityEngine.Object Target;
            public string Method;
            public string Argument;
        }
    }

    [Serializable]
    public class AdvancedEvent<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener) { if (listener != null) _listeners.Add(listener); }
        public void RemoveListener(Action<T> listener) { _listeners.Remove(listener); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke(T arg)
        {
            foreach (var listener in _listeners.ToArray()) listener(arg);
        }
    }
}
