/*
 * Hides registered UI objects that lie off screen by setting their CanvasGroup alpha to 0, and
 * shows them again with alpha 1. Register wraps a GameObject in a VisibleObject kept in a static
 * list, reusing any entry with the same instance ID. A single validator that survives scene loads
 * rechecks every entry in LateUpdate. Objects created while no validator exists stay inactive and
 * are not checked until SetActive(true) is called.
 */
using System.Collections.Generic;
using UnityEngine;


namespace UI.Extensions {
    public class VisibleValidator : MonoBehaviour {
        public class VisibleObject {
            public readonly int Id;
            public readonly RectTransform RectTransform;
            public readonly CanvasGroup CanvasGroup;
            public bool Visible { get; private set; }

            private readonly Camera _camera;
            private bool _active;
            
            /// <summary>
            /// Adds a CanvasGroup if the object has none and takes the camera of its root canvas,
            /// so the object needs a parent Canvas. The forced check sets the alpha right away.
            /// </summary>
            public VisibleObject(GameObject go) {
                Id = go.GetInstanceID();
                RectTransform = (RectTransform) go.transform;
                CanvasGroup = go.GetComponent<CanvasGroup>();
                if (CanvasGroup == null) {
                    CanvasGroup = go.AddComponent<CanvasGroup>();
                }
                _camera = go.GetComponentInParent<Canvas>().rootCanvas.worldCamera;
                _active = _instance != null;
                ValidateVisible(true);
            }

            public static VisibleObject GetFirst(ICollection<VisibleObject> collection, int id) {
                foreach (var visibleObject in collection) {
                    if (visibleObject.Id == id) {
                        return visibleObject;
                    }
                }
                return null;
            }
            
            private static readonly Vector3[] TmpCorrners = new Vector3[4];
            /// <summary>
            /// Uses corners 0 and 2, bottom-left and top-right, in screen pixels. The test is
            /// strict, so a rect that only touches a screen edge counts as hidden. Alpha is written
            /// only when visibility changes, unless force is set.
            /// </summary>
            public void ValidateVisible(bool force) {
                if (!_active) {
                    return;
                }
                RectTransform.GetWorldCorners(TmpCorrners);
                var pMin = RectTransformUtility.WorldToScreenPoint(_camera, TmpCorrners[0]);
                var pMax = RectTransformUtility.WorldToScreenPoint(_camera, TmpCorrners[2]);
                bool visible = (pMin.x < Screen.width) && (pMax.x > 0) && (pMin.y < Screen.height) && (pMax.y > 0);
                if (force || visible != Visible) {
                    Visible = visible;
                    CanvasGroup.alpha = visible ? 1 : 0;
                }
            }

            public void SetActive(bool active) {
                _active = active;
            }
        }

        private static readonly List<VisibleObject> VisibleObjects = new List<VisibleObject>();
        private static VisibleValidator _instance;
        
        
        public static VisibleObject Register(GameObject go) {
            var find_id = go.GetInstanceID();
            var visibleObject = VisibleObject.GetFirst(VisibleObjects, find_id);
            if (visibleObject == null) {
                visibleObject = new VisibleObject(go);
                VisibleObjects.Add(visibleObject);
            }
            return visibleObject;
        }


        public static void Unregister(GameObject go) {
            var find_id = go.GetInstanceID();
            var visibleObject = VisibleObject.GetFirst(VisibleObjects, find_id);
            if (visibleObject != null) {
                VisibleObjects.Remove(visibleObject);
            }
        }


        /// <summary>
        /// Looks up the entry by Id, so it removes the stored entry for that object even when a
        /// different wrapper with the same Id is passed.
        /// </summary>
        public static void Unregister(VisibleObject visibleObject) {
            
            var find_id = visibleObject.Id;
            var item = VisibleObject.GetFirst(VisibleObjects, find_id);
            if (item != null) {
                VisibleObjects.Remove(item);
            }
        }


        /// <summary>
        /// Keeps a single validator: later copies destroy their own GameObject.
        /// </summary>
        private void Awake() {
            if (_instance != null && this != _instance) {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }


        private void LateUpdate() {
            foreach (var visibleObject in VisibleObjects) {
                visibleObject.ValidateVisible(false);
            }
        }
    }
}
