// Stand-in for ByteSheep Advanced UnityEvent (ByteSheep.Events): AdvancedEvent and AdvancedEvent<T>, which call their listeners.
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

        /// <summary>Calls the listeners in the order they were added; one added or removed meanwhile counts from the next call.</summary>
        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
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
