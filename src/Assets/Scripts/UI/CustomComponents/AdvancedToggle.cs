/*
 * Toggle that forwards its on and off changes to two serialized AdvancedEvents: _onActivate when
 * it turns on and _onDeactivate when it turns off. The listener is added in Awake and removed in
 * OnDestroy, so the events fire only while the component exists.
 */
using ByteSheep.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.CustomComponents {
    public class AdvancedToggle : Toggle {
#pragma warning disable 0649
        [SerializeField]
        private AdvancedEvent _onActivate;

        [SerializeField]
        private AdvancedEvent _onDeactivate;
#pragma warning restore 0649

        public AdvancedEvent ActivateEvent => _onActivate;

        public AdvancedEvent DeactivateEvent => _onDeactivate;

        protected override void Awake() {
            base.Awake();
            onValueChanged.AddListener(OnValueChanged);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            onValueChanged.RemoveListener(OnValueChanged);
        }

        private void OnValueChanged(bool value) {
            if (value) {
                if (_onActivate != null) {
                    _onActivate.Invoke();
                }
            } else {
                if (_onDeactivate != null) {
                    _onDeactivate.Invoke();
                }
            }
        }
    }
}
