/*
 * Holds one value and notifies subscribers only when a Set changes it, which Equals decides. The
 * time of the last real change is recorded from Time.time. An optional updater function can be
 * pulled through UpdateValue, and the result goes through the same change check. Bind both
 * subscribes and calls the new handler at once with the current value.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.Helpers
{

    public class ObserverProperty<T>
    {
   
        protected T _value;
        /// <summary>
        /// Source for UpdateValue; if it is null, UpdateValue does nothing.
        /// </summary>
        protected Func<T> _updaterValideValue;

        protected event Action<T> OnChanged;

        public bool HasUpdaterValue => _updaterValideValue != null;

        /// <summary>
        /// Unity's Time.time at construction or at the last Set that changed the value.
        /// </summary>
        public float TimeLastChanged { get; private set; }

        public ObserverProperty(T defValue)
        {

            TimeLastChanged = Time.time;

            _value = defValue;
        }

        public ObserverProperty()
        {
            TimeLastChanged = Time.time;

            _value = default(T);
        }

        public ObserverProperty(T defValue, Func<T> updaterValideValue) : this(defValue)
        {
            _updaterValideValue = updaterValideValue;
        }

        /// <summary>
        /// Calls the updater once to get the initial value, so a null updater throws before the
        /// field is set.
        /// </summary>
        public ObserverProperty([NotNull] Func<T> updaterValideValue) : this(updaterValideValue())
        {
            _updaterValideValue = updaterValideValue;
        }

        public void Set(T value)
        {
            // The static Equals treats two nulls as equal and calls the value's Equals otherwise;
            // an equal value changes nothing, not even the time.
            if (Equals(_value, value))
            {
                return;
            }
            _value = value;

            TimeLastChanged = Time.time;

            OnChanged?.Invoke(value);
        }

        public T Get()
        {
            return _value;
        }

        public void UpdateValue()
        {
            if (HasUpdaterValue)
            {
                Set(_updaterValideValue());
            }
        }

        public void Bind([NotNull] Action<T> onChange)
        {
            OnChanged += onChange;
            // The immediate call brings a new subscriber in line with the current value without
            // waiting for the next change.
            onChange(_value);
        }

        public void DetachAction([NotNull] Action<T> onChange)
        {
            // Removes only a handler that was added before; other subscribers keep receiving
            // changes.
            OnChanged -= onChange;
        }


    }
}
