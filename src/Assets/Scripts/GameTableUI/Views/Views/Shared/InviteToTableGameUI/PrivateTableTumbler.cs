using System;
using Assets.Scripts.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI
{
    /// <summary>
    /// Private/public switch of a table. When creating a game it picks the new table's access;
    /// at the table, UpdateValue shows the current room's access.
    /// </summary>
    public class PrivateTableTumbler : MonoBehaviour
    {
        [SerializeField] private Toggle _toggle;

        /// <summary>
        /// Set while the toggle is changed from code, so onValueChanged does not report it twice.
        /// </summary>
        private bool _isSettingValue;

        /// <summary>
        /// Raised with the new value when the user flips the switch and on every SetValue.
        /// </summary>
        public event Action<bool> ValueChanged;

        public bool IsOn
        {
            get { return _toggle != null && _toggle.isOn; }
        }

        private void Awake()
        {
            if (_toggle == null)
                _toggle = GetComponentInChildren<Toggle>();
            if (_toggle != null)
                _toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnDestroy()
        {
            if (_toggle != null)
                _toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
        }

        /// <summary>
        /// Sets the switch and reports the value even when it did not change, so listeners can
        /// store the default.
        /// </summary>
        public void SetValue(bool isOn)
        {
            SetToggle(isOn);
            ValueChanged?.Invoke(isOn);
        }

        /// <summary>
        /// Shows whether the room the player sits in is private. Nothing is reported to listeners.
        /// </summary>
        public void UpdateValue()
        {
            var room = PlayerDataStorage.CurrentRoom;
            SetToggle(room != null && room.IsPrivate);
        }

        private void SetToggle(bool isOn)
        {
            if (_toggle == null)
                return;

            _isSettingValue = true;
            _toggle.isOn = isOn;
            _isSettingValue = false;
        }

        private void OnToggleValueChanged(bool isOn)
        {
            if (_isSettingValue)
                return;

            ValueChanged?.Invoke(isOn);
        }
    }
}
