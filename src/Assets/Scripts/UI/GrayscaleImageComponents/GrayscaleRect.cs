/*
 * Marks a UI rectangle for the grayscale mask. While enabled it is registered with
 * GrayscaleBuferCompiler, which calls IsReady, GetMatrix and GetPropertyBlock each frame to draw a
 * quad over the rect textured with its mask. SetMask turns an int grid into a point-filtered
 * texture, cached statically by GetHash so grids with the same hash share one texture. The rect's
 * size and pivot go into _scaleMatrix on enable and on dimension changes. The parent Canvas and
 * CanvasGroup are looked up again when the parent changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;


namespace Assets.Scripts.UI.GrayscaleImageComponents {
    [RequireComponent(typeof(RectTransform))]
    public class GrayscaleRect : UIBehaviour {
        private static int _propertyMainTex = Shader.PropertyToID("_MainTex");
        /// <summary>
        /// Texture cache shared by all instances and keyed by grid hash. Entries are never removed
        /// here.
        /// </summary>
        private static Dictionary<int, Texture> _maskTextures = new Dictionary<int, Texture>();
        /// <summary>
        /// Scratch buffer for corner positions, shared by every instance and overwritten on each
        /// IsOverlayScreen call.
        /// </summary>
        private static Vector3[] _corners = new Vector3[4];

        private RectTransform __rectTransformCache;
        private CanvasGroup _canvasGroup;
        private Canvas _canvas;
        private int[,] _mask;
        private Matrix4x4 _scaleMatrix;
        private MaterialPropertyBlock _block;

        [SerializeField]
        private bool _debug;

        [SerializeField]
        private Rect _rect;

        protected RectTransform RectTransform {
            get {
                if (__rectTransformCache != null) return __rectTransformCache;
                return __rectTransformCache = (RectTransform) transform;
            }
        }

        /// <summary>
        /// Seeds with the dimensions, then folds every cell in order (zero cells add 1), so cell
        /// positions past 24 still change the hash.
        /// </summary>
        private static int GetHash(int[,] maskGrid) {
            var hash = maskGrid.GetLength(1) + maskGrid.GetLength(0) * 10;

            for (var y = 0; y < maskGrid.GetLength(1); y++) {
                for (var x = 0; x < maskGrid.GetLength(0); x++) {
                    hash = unchecked(hash * 31 + (maskGrid[x, y] == 0 ? 1 : 0));
                }
            }
            return hash;
        }


        /// <summary>
        /// Returns the cached texture for this grid's hash, building and storing it on first use
        /// with point filtering so each cell stays a sharp block.
        /// </summary>
        private static Texture GetMask(int[,] maskGrid) {
            var hash = GetHash(maskGrid);

            if (!_maskTextures.ContainsKey(hash)) {
                var width = maskGrid.GetLength(0);
                var height = maskGrid.GetLength(1);
                var tex = new Texture2D(width, height, TextureFormat.ARGB4444, false);
                for (var x = 0; x < width; x++) {
                    for (var y = 0; y < height; y++) {
                        // A cell of 1 becomes white, and any other value becomes opaque black.
                        var color = maskGrid[x, y] == 1 ? Color.white : new Color(0, 0, 0, 1);
                        // Flips y so that grid row 0 becomes the top row of the texture, since
                        // Texture2D rows count up from the bottom.
                        tex.SetPixel(x, height - y - 1, color);
                    }
                }
                tex.filterMode = FilterMode.Point;
                tex.Apply(false);
                _maskTextures[hash] = tex;
                return tex;
            }

            return _maskTextures[hash];
        }

        protected override void OnEnable() {
            base.OnEnable();
            _canvasGroup = GetComponentInParent<CanvasGroup>();
            _canvas = GetComponentInParent<Canvas>();
            var rectTransform = RectTransform;
            // Maps the unit quad onto the rect in local space: shift by 0.5 minus the pivot, then
            // scale by the size. With pivot (0,0) and size 200x100, x runs from -0.5..0.5 to 0..1,
            // then to 0..200, matching the rect.
            _scaleMatrix = Matrix4x4.Scale(rectTransform.rect.size) * Matrix4x4.Translate(Vector2.one / 2 - rectTransform.pivot);
            GrayscaleBuferCompiler.Register(this);
        }

        protected override void OnDisable() {
            base.OnDisable();
            GrayscaleBuferCompiler.Unregister(this);
        }

        protected override void OnRectTransformDimensionsChange() {
            base.OnRectTransformDimensionsChange();
            var rectTransform = RectTransform;
            _scaleMatrix = Matrix4x4.Scale(rectTransform.rect.size) * Matrix4x4.Translate(Vector2.one / 2 - rectTransform.pivot);
        }

        protected override void OnTransformParentChanged() {
            base.OnTransformParentChanged();
            _canvasGroup = GetComponentInParent<CanvasGroup>();
            _canvas = GetComponentInParent<Canvas>();
        }

        public void SetMask(int[,] mask) {
            _mask = mask;
            // A null mask keeps the previous block, but IsReady then returns false, so nothing is
            // drawn. A non-null mask always leaves a block in place for GetPropertyBlock.
            if (_mask != null) {
                if (_block == null) {
                    _block = new MaterialPropertyBlock();
                }
                _block.SetTexture(_propertyMainTex, GetMask(mask));
            }
        }

        /// <summary>
        /// Projects the four world corners through the camera, takes their screen-space bounding
        /// box and tests it against the camera's pixel rect. A null or destroyed camera counts as
        /// not on screen.
        /// </summary>
        private bool IsOverlayScreen(Camera camera, RectTransform rectTransform) {
            if (camera == null || camera.Equals(null))
                return false;

            var screen = camera.pixelRect;

            var minX = float.MaxValue;
            var minY = float.MaxValue;
            var maxX = float.MinValue;
            var maxY = float.MinValue;
            rectTransform.GetWorldCorners(_corners);
            for (var i = 0; i < 4; i++) {
                _corners[i] = camera.WorldToScreenPoint(_corners[i]);
            }

            for (var i = 0; i < 4; i++) {
                var currentVector = _corners[i];
                if (currentVector.x < minX) {
                    minX = currentVector.x;
                }
                if (currentVector.y < minY) {
                    minY = currentVector.y;
                }
                if (currentVector.x > maxX) {
                    maxX = currentVector.x;
                }
                if (currentVector.y > maxY) {
                    maxY = currentVector.y;
                }
            }

            return screen.Overlaps(Rect.MinMaxRect(minX, minY, maxX, maxY));
        }

        /// <summary>
        /// True only when there is a canvas and a mask, the CanvasGroup is absent or above 0.001
        /// alpha, and the rect overlaps the canvas's world camera view. The mask check also means
        /// GetPropertyBlock is not null here.
        /// </summary>
        internal bool IsReady() {
            return _canvas != null
                   && _mask != null
                   && (_canvasGroup == null || _canvasGroup.alpha > 0.001f)
                   && IsOverlayScreen(_canvas.worldCamera, RectTransform);
        }

        /// <summary>
        /// Applies the rect scale and offset first, then this transform's local-to-world matrix.
        /// </summary>
        internal Matrix4x4 GetMatrix() {
            return transform.localToWorldMatrix * _scaleMatrix;
        }

        public MaterialPropertyBlock GetPropertyBlock() {
            return _block;
        }
    }
}
