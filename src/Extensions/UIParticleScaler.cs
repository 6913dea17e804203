/*
 * Scales this object so that it follows the root canvas's world scale, measured against a baked
 * reference scale and then multiplied per axis by a modifier. The root canvas is found lazily from
 * the parents and cached. Start always applies the scale, while rectangle size changes apply it
 * only when the result differs.
 */
using UnityEngine;

namespace Extensions
{
    [ExecuteInEditMode]
    public class UIParticleScaler : MonoBehaviour
    {
        [SerializeField] [HideInInspector] private Canvas _canvas;
        [SerializeField] private Vector3 _scaleModificator = Vector3.one;
        [SerializeField] private float _defScale = 0.0642f;

        [ContextMenu("Bake")]
        private void Bake() {
            // Stores the canvas's current world X scale as the reference, so resizing at that same
            // scale leaves just the modifier.
            _defScale = Canvas.transform.lossyScale.x;
        }

        [ContextMenu("Start")]
        private void Start() {
            Resize(true);
        }

        private void OnRectTransformDimensionsChange() {
            Resize();
        }

        private void Resize(bool force = false) {
            if (Canvas == null) {
                return;
            }

            // Example: a root canvas scale of 0.5 with a reference of 0.25 gives (2,2,2) before
            // the modifier is applied.
            var newScale = (Canvas.rootCanvas.transform.lossyScale / _defScale);

            newScale.Scale(_scaleModificator);

            if (force == false && newScale == transform.localScale) {
                return;
            }

            transform.localScale = newScale;
        }

        private Canvas Canvas {
            get {
                if (_canvas == null) {
                    _canvas = GetComponentInParent<Canvas>();

                    if (_canvas != null) {
                        _canvas = _canvas.rootCanvas;
                    }
                }

                return _canvas;
            }
        }
    }
}
