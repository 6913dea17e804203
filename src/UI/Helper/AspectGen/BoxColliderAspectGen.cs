/*
 * Sets the BoxCollider's center and size from the camera aspect, lerping between the min and max
 * values.
 */
using UnityEngine;


namespace UI.Helper.AspectGen {
    [RequireComponent(typeof(BoxCollider))]
    public class BoxColliderAspectGen : BaseAspectGen {
        [SerializeField]
        [HideInInspector]
        private BoxCollider _boxCollider;

        [SerializeField]
        private Vector3 _minCenter;

        [SerializeField]
        private Vector3 _maxCenter;

        [SerializeField]
        private Vector3 _minSize;

        [SerializeField]
        private Vector3 _maxSize;

        /// <summary>
        /// The collider must be fetched before base.Start calls Gen.
        /// </summary>
        protected override void Start() {
            _boxCollider = GetComponent<BoxCollider>();
            base.Start();
        }

        /// <summary>
        /// Vector3.Lerp clamps to 0..1, so aspects outside the range keep the end values.
        /// </summary>
        protected override void Gen() {
            var normalValue = NormalizeValue;
            _boxCollider.center = Vector3.Lerp(_minCenter, _maxCenter, normalValue);
            _boxCollider.size = Vector3.Lerp(_minSize, _maxSize, normalValue);
        }
    }
}
