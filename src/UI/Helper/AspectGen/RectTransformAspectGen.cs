/*
 * Sets chosen RectTransform properties from the camera aspect. Each is enabled by its own flag and
 * lerped between its min and max, with Lerp clamping NormalizeValue to 0..1.
 */
using UnityEngine;

namespace UI.Helper.AspectGen {
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class RectTransformAspectGen : BaseAspectGen {
        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private bool _useAnchorPoistion;

        [SerializeField]
        private Vector3 _minAnchorPoistion;

        [SerializeField]
        private Vector3 _maxAnchorPoistion;
        
        [SerializeField]
        private bool _usePoistion;

        [SerializeField]
        private Vector3 _minPoistion;

        [SerializeField]
        private Vector3 _maxPoistion;
        
        [SerializeField]
        private bool _useAngle;

        [SerializeField]
        private Vector3 _minAngle;

        [SerializeField]
        private Vector3 _maxAngle;
        
        [SerializeField]
        private bool _useScale;

        [SerializeField]
        private Vector3 _minScale;

        [SerializeField]
        private Vector3 _maxScale;
        
        
        [SerializeField]
        private bool _useSizeDelta;

        [SerializeField]
        private Vector2 _minSizeDelta;

        [SerializeField]
        private Vector2 _maxSizeDelta;

        /// <summary>
        /// Caches the transform before base.Start calls Gen.
        /// </summary>
        protected override void Start() {
            _rectTransform = (RectTransform)transform;
            base.Start();
        }

        protected override void Gen() {
            var normalValue = NormalizeValue;
            // anchoredPosition is a Vector2, so the z part of the lerped Vector3 is dropped.
            if (_useAnchorPoistion) {
                _rectTransform.anchoredPosition = Vector3.Lerp(_minAnchorPoistion, _maxAnchorPoistion, normalValue);
                _rectTransform.ForceUpdateRectTransforms();
            }

            // Written after anchoredPosition, so when both flags are set the local position wins.
            if (_usePoistion) {
                _rectTransform.localPosition = Vector3.Lerp(_minPoistion, _maxPoistion, normalValue);
                _rectTransform.ForceUpdateRectTransforms();
            }
            
            if (_useAngle) {
                _rectTransform.localEulerAngles = Vector3.Lerp(_minAngle, _maxAngle, normalValue);
            }
            
            if (_useScale) {
                _rectTransform.localScale = Vector3.Lerp(_minScale, _maxScale, normalValue);
            }

            if (_useSizeDelta) {
                _rectTransform.sizeDelta = Vector2.Lerp(_minSizeDelta, _maxSizeDelta, normalValue);
            }

            // Recomputes the rect's internal data after all writes, including angle, scale and
            // size delta.
            _rectTransform.ForceUpdateRectTransforms();
        }
    }
}
