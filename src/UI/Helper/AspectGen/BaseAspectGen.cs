/*
 * Base for components that set values from the camera aspect ratio. Start calls the subclass's Gen
 * once. NormalizeValue maps the aspect linearly so that 0.4618226 gives 0 and 0.75 gives 1; for
 * example, 0.6 gives about 0.48.
 */
using UnityEngine;

namespace UI.Helper.AspectGen {
    [ExecuteInEditMode]
    public abstract class BaseAspectGen : MonoBehaviour {
        private Camera _camera;

        [ContextMenu("Gen")]
        protected abstract void Gen();

        protected virtual void Start() {
            Gen();
        }

        protected virtual Camera Camera { get { return _camera ?? (_camera = Camera.allCameras[0]); }}

        protected float NormalizeValue {
            get {
                var minAspect = 0.4618226f;
                var maxAspect = 1500f / 2000;
                var oneAspect = maxAspect - minAspect;
                return (Camera.aspect - minAspect) / oneAspect;
            }
        }
    }
}
