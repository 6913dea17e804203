/*
 * Places, aims and sets the field of view of this camera from its own aspect ratio.
 */
using UnityEngine;


namespace UI.Helper.AspectGen {
    [RequireComponent(typeof(Camera))]
    public class CameraAspectGen : BaseAspectGen {
        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Vector3 _minAspectPosition;

        [SerializeField]
        private Vector3 _maxAspectPosition;

        [SerializeField]
        private Vector3 _minAspectAngle;

        [SerializeField]
        private Vector3 _maxAspectAngle;

        [SerializeField]
        private Vector2 _FOV;

        /// <summary>
        /// Overrides the base lookup so NormalizeValue reads this camera's aspect.
        /// </summary>
        protected override Camera Camera {
            get { return _camera; }
        }

        /// <summary>
        /// _camera must be set before base.Start calls Gen.
        /// </summary>
        protected override void Start() {
            _camera = GetComponent<Camera>();
            base.Start();
        }

        /// <summary>
        /// LerpUnclamped extrapolates, so aspects outside the range push position, angles and FOV
        /// past their ends. _FOV.x applies at 0 and _FOV.y at 1.
        /// </summary>
        protected override void Gen() {
            var normalValue = NormalizeValue;
            transform.localPosition = Vector3.LerpUnclamped(_minAspectPosition, _maxAspectPosition, normalValue);
            transform.localEulerAngles = Vector3.LerpUnclamped(_minAspectAngle, _maxAspectAngle, normalValue);
            _camera.fieldOfView = Mathf.LerpUnclamped(_FOV.x, _FOV.y, normalValue);
        }
    }
}
