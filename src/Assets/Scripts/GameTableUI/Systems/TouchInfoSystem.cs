/*
 * Exposes a shared QuickSwipeBounds TouchInfo, built once by the static constructor from fixed
 * numbers, next to a serialized TouchInfoComponent; Update does nothing.
 */
using Assets.Scripts.GameTableCore.Helpers;
using Assets.Scripts.GameTableUI.Components;
using UnityEngine;

namespace Assets.Scripts.GameTableUI.Systems {
    internal class TouchInfoSystem : MonoBehaviour {
        [SerializeField]
        private TouchInfoComponent _component;

        static TouchInfoSystem() {
            QuickSwipeBounds = new TouchInfo(10f, 75f, 0, 0, 350);
        }

        public static TouchInfo QuickSwipeBounds { get; private set; }

        private void Update() {
        }
    }
}
