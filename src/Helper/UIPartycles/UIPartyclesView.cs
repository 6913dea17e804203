/*
 * A UI graphic that draws the mesh built by a PartyclesBuffer. Once the buffer has initialized, it
 * marks itself fully dirty in every LateUpdate, so the canvas rebuilds it and OnPopulateMesh
 * copies the buffer's latest vertices.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Helper.UIPartycles
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(CanvasRenderer))]
    public class UIPartyclesView : MaskableGraphic
    {
        /// <summary>
        /// Shared by all instances: loaded from Resources on first request and then cached.
        /// </summary>
        private static Material _defaultMaterial;
        [SerializeField] private PartyclesBuffer _buffer;
        [SerializeField] private Texture _mainTexture;

        public override Texture mainTexture {
            get { return _mainTexture; }
        }

        public override Material defaultMaterial {
            get {
                if (_defaultMaterial == null) {
                    _defaultMaterial =
                        Resources.Load<Material>("DefaultMaterials/ui_extensions/particles/Additive");
                }

                return _defaultMaterial;
            }
        }

        #region Unity lifecycle

        protected override void OnEnable() {
            base.OnEnable();

            // The texture is chosen on enable, in order of preference: a texture already set here,
            // then the buffer's texture, then plain white.
            var bufferTexture = _buffer != null ? _buffer.Texture : null;

            if (bufferTexture != null && _mainTexture == null) {
                _mainTexture = bufferTexture;
            }

            if (_mainTexture == null) {
                _mainTexture = Texture2D.whiteTexture;
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh) {
            // Clearing the mesh here means nothing is drawn until the buffer has initialized.
            if (_buffer == null || !_buffer.IsInitialize) {
                vh.Clear();
                return;
            }

            _buffer.CopyTo(vh);
        }

        private void LateUpdate() {
            if (_buffer == null || !_buffer.IsInitialize) {
                return;
            }

            SetAllDirty();
        }

        #endregion
    }
}
