/*
 * Turns a UI Toggle into a debug-panel checkbox. Init sets the starting state and IsCheck reads
 * it. After Start has added its listener, each change of the toggle is passed on to OnCheckChange,
 * if that is set.
 */
using System;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.SelsaVel.DebugTools.CustomElements
{
    public class DebugElementCheck : DebugCategoryElement
    {
        [SerializeField] protected Toggle Value;

        public Action<bool> OnCheckChange { get; set; }

        public bool IsCheck()
        {
            return Value.isOn;
        }

        private void Start()
        {
            // The listener is added only here, so if Init runs before Start, setting the default
            // value raises no OnCheckChange.
            Value.onValueChanged.AddListener(OnValueChange);
        }

        private void OnValueChange(bool value)
        {
            if(OnCheckChange!=null)
                OnCheckChange(value);
        }

        /// <summary>
        /// If this runs after Start and the value changes, the Toggle raises onValueChanged, so
        /// OnCheckChange fires as well.
        /// </summary>
        internal void Init(bool defValue)
        {
            Value.isOn = defValue;
        }
    }
}
