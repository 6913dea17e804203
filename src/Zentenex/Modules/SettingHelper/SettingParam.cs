/*
 * Keeps named boolean settings in static dictionaries shared by all instances and lets components
 * react to them. Each instance adds its ChangeActive and Activate handlers under its name in
 * Awake, removes them in OnDestroy, and on each enable applies the stored value to itself. The
 * static ChangeActive stores a new value and notifies every live handler for that name; the static
 * Activate notifies without storing. A setting that has never been set starts as true.
 */
using System;
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Zentenex.Modules.SettingHelper
{
    public class SettingParam : MonoBehaviour
    {
        /// <summary>
        /// Last value passed to ChangeActive; Start gives it to the debug panel as the check
        /// field's initial state.
        /// </summary>
        protected bool CurrentValue { get; private set; }
        [SerializeField] private string _nameParam;
        public string NameParam
        {
            get { return _nameParam; }
        }

        /// <summary>
        /// Значения всех настроек
        /// </summary>
        public static readonly Dictionary<string, bool> SettingsValue = new Dictionary<string, bool>();

        /// <summary>
        /// One multicast delegate per setting name; after all handlers are removed the key stays
        /// with a null value.
        /// </summary>
        public static readonly Dictionary<string, Action<bool>> SettingsChangeActive =
            new Dictionary<string, Action<bool>>();

        public static readonly Dictionary<string, Action<bool>> SettingsActivate = new Dictionary<string, Action<bool>>();

        [SerializeField] private bool _changeInDebugConsole;

        /// <summary>
        /// The default true is written only when no value exists, so a value set before this object
        /// loaded is kept. Each key is first inserted with null because += on a missing dictionary
        /// key would throw.
        /// </summary>
        protected virtual void Awake()
        {
            if (!SettingsValue.ContainsKey(_nameParam))
            {
                SettingsValue[_nameParam] = true;
            }

            lock (SettingsChangeActive)
            {
                if (!SettingsChangeActive.ContainsKey(_nameParam))
                {
                    SettingsChangeActive[_nameParam] = null;
                }

                SettingsChangeActive[_nameParam] += ChangeActive;
            }

            lock (SettingsActivate)
            {
                if (!SettingsActivate.ContainsKey(_nameParam))
                {
                    SettingsActivate[_nameParam] = null;
                }

                SettingsActivate[_nameParam] += Activate;
            }
        }

        protected virtual void OnEnable()
        {
            // Relies on Awake having created the value; it applies the stored value only to this
            // instance, not to others with the same name.
            ChangeActive(SettingsValue[_nameParam]);
        }

        protected virtual void OnDestroy()
        {
            // Removing the handlers stops the static delegates from calling this destroyed object.
            lock (SettingsChangeActive)
            {
                if (SettingsChangeActive.ContainsKey(_nameParam))
                {
                    SettingsChangeActive[_nameParam] -= ChangeActive;
                }
            }

            lock (SettingsActivate)
            {
                if (SettingsActivate.ContainsKey(_nameParam))
                {
                    SettingsActivate[_nameParam] -= Activate;
                }
            }
        }

        protected virtual void Start()
        {
            if (_changeInDebugConsole && InstanceBase<DebugPanel>.IsInitialized)
            {
                var categoryDebug = InstanceBase<DebugPanel>.Instance.GetCategory("Settings");
                if (categoryDebug != null)
                {
                    // The field's callback goes through the static ChangeActive, so toggling it
                    // updates every instance with this name and the stored value.
                    categoryDebug.AddCheckField(_nameParam, CurrentValue, value => { ChangeActive(_nameParam, value); });
                }
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to respond to the static Activate.
        /// </summary>
        public virtual void Activate(bool value)
        {
        }

        public virtual void ChangeActive(bool value)
        {
            CurrentValue = value;
        }

        public static void ChangeActive(string settingName, bool value)
        {
            // The value is stored even when no instance is registered, so an instance created
            // later picks it up in Awake and OnEnable.
            SettingsValue[settingName] = value;
            lock (SettingsChangeActive)
            {
                if (SettingsChangeActive.ContainsKey(settingName))
                {
                    var action = SettingsChangeActive[settingName];
                    if (action != null)
                    {
                        action(value);
                    }
                }
            }
        }

        public static void Activate(string settingName, bool value)
        {
            // Unlike ChangeActive this stores nothing, so with no handler registered the call has
            // no lasting effect.
            lock (SettingsActivate)
            {
                if (SettingsActivate.ContainsKey(settingName))
                {
                    var action = SettingsActivate[settingName];
                    if (action != null)
                    {
                        action(value);
                    }
                }
            }
        }
    }
}
