/*
 * Switches a group of state adapters so that only adapters whose Id matches the requested one are
 * enabled and applied. Activate also shows and unblocks only the CanvasGroup on the matching
 * adapter's GameObject, and it remembers that adapter so a repeat call just reapplies it. On
 * disable, every group is hidden, every adapter is disabled and the remembered adapter is
 * forgotten.
 */
using Assets.Scripts.UI.CustomComponents.ComponentStateAdapters;
using UnityEngine;

namespace Assets.Scripts.UI.CustomComponents {
    public class MultiComponentState : MonoBehaviour {
        [SerializeField]
        private ComponentStateAdapter[] _states;

        [SerializeField]
        private CanvasGroup[] _canvasGroups;

        /// <summary>
        /// Not serialized, so it starts null. It is cleared on disable so that the next Activate
        /// does a full switch.
        /// </summary>
        [System.NonSerialized]
        private ComponentStateAdapter _lastState;

        /// <summary>
        /// Linear search that returns the first adapter with the id, or null when none matches.
        /// </summary>
        internal ComponentStateAdapter GetAdapter(string id) {
            for (int i = 0; i < _states.Length; i++) {
                ComponentStateAdapter adapter = _states[i];
                if (adapter.Id == id) {
                    return adapter;
                }
            }

            return null;
        }

        internal void DisableOtherItems(GameObject go) {
            if (_canvasGroups == null || _canvasGroups.Length == 0) {
                return;
            }

            foreach (var canvasGroup in _canvasGroups) {
                bool isRightItem = canvasGroup.gameObject == go;
                // Hidden groups also stop blocking raycasts so they can't catch input. A
                // GameObject that has no matching group leaves every group hidden.
                canvasGroup.alpha = isRightItem ? 1f : 0f;
                canvasGroup.blocksRaycasts = isRightItem;
            }
        }

        internal void Activate(string id) {
            // Same state as last time: only Apply runs again, and the enabled flags and canvas
            // groups are left as they are.
            if (_lastState != null && _lastState.Id == id) {
                _lastState.Apply();
                return;
            }
            // If several adapters share the id, each is enabled and applied in array order and the
            // last becomes _lastState. If none matches, all are disabled and the canvas groups
            // stay as they were.
            foreach (ComponentStateAdapter adapter in _states) {
                adapter.enabled = adapter.Id == id;
                if (adapter.enabled) {
                    _lastState = adapter;
                    DisableOtherItems(adapter.gameObject);
                    adapter.Apply();
                }
            }
        }

        internal void Activate(ComponentStateAdapter adapter) {
            string id = adapter.Id;
            Activate(id);
        }

        private void OnDisable() {
            _lastState = null;
            if (_canvasGroups != null && _canvasGroups.Length > 0) {
                foreach (var canvasGroup in _canvasGroups) {
                    canvasGroup.alpha = 0f;
                    canvasGroup.blocksRaycasts = false;
                }
            }
            foreach (var adapter in _states) {
                adapter.enabled = false;
            }
        }
    }
}
