/*
 * Keeps a component's sorting order and sorting layer tied to a reference. The reference is an
 * explicit canvas, a graphic's canvas, another layer controller, or the nearest canvas above the
 * parent. On enable, on a parent change and on an explicit callback, it reads the reference's
 * order and layer and hands them to the abstract update methods that subclasses implement.
 * SortingOrder adds this controller's offset, so controllers can be chained, each one linking to
 * the previous.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelsaVel.Helper.UI.CanvasLayerController
{
    public abstract class BaseLayerController : MonoBehaviour
    {
        [SerializeField] protected int _offset;
        [SerializeField] private TypeTopLink _topLinkType;
        [SerializeField] private Canvas _topCanvas;
        [SerializeField] private Graphic _topGraphic;
        [SerializeField] private BaseLayerController _topOffsetLayerOrder;

        /// <summary>
        /// Chooses which serialized reference field is read; only the field matching the choice is
        /// used.
        /// </summary>
        public enum TypeTopLink
        {
            NoneLink,
            Canvas,
            Graphic,
            OffsetLayerOrder
        }

        /// <summary>
        /// Skips updates while inactive or at the root, which also keeps the NoneLink lookup from
        /// reading a missing parent.
        /// </summary>
        protected virtual bool IsNeedUpdateLayer => gameObject.activeInHierarchy && transform.parent != null;

        /// <summary>
        /// Example: a linked canvas order of 5 and an _offset of 2 give 7; a controller linked to
        /// this one with offset 1 gets 8.
        /// </summary>
        public int SortingOrder => LinkSortingOrder + _offset;
        public int SortingLayerId => LinkSortingLayerId;

        public int LinkSortingOrder {
            get {
                switch (_topLinkType) {
                    case TypeTopLink.Canvas: return _topCanvas.sortingOrder;
                    case TypeTopLink.Graphic: {
                        var canvas = _topGraphic.canvas;

                        // A graphic whose canvas is not yet known is looked up through its
                        // parents; if none is found, the order is 0.
                        if (canvas == null) {
                            canvas = _topGraphic.GetComponentInParent<Canvas>();
                        }

                        return canvas != null ? canvas.sortingOrder : 0;
                    }
                    case TypeTopLink.OffsetLayerOrder: return _topOffsetLayerOrder.SortingOrder;
                    case TypeTopLink.NoneLink: {
                        // The search starts at the parent, so a canvas on this object itself is
                        // skipped; the result is stored in _topCanvas.
                        _topCanvas = transform.parent.GetComponentInParent<Canvas>();
                        return _topCanvas != null ? _topCanvas.sortingOrder : 0;
                    }
                    default: return 0;
                }
            }
        }

        public int LinkSortingLayerId {
            get {
                switch (_topLinkType) {
                    case TypeTopLink.Canvas: return _topCanvas.sortingLayerID;
                    case TypeTopLink.Graphic: {
                        var canvas = _topGraphic.canvas;

                        if (canvas == null) {
                            canvas = _topGraphic.GetComponentInParent<Canvas>();
                        }

                        return canvas != null ? canvas.sortingLayerID : 0;
                    }
                    case TypeTopLink.OffsetLayerOrder: return _topOffsetLayerOrder.SortingLayerId;
                    case TypeTopLink.NoneLink: {
                        _topCanvas = transform.parent.GetComponentInParent<Canvas>();
                        return _topCanvas != null ? _topCanvas.sortingLayerID : 0;
                    }
                    default: return 0;
                }
            }
        }

        protected virtual void OnHasChanged() {
            UpdateLayer(LinkSortingOrder);
            UpdateSortingLayerId(LinkSortingLayerId);
        }

        protected abstract void UpdateLayer(int topLayer);

        protected abstract void UpdateSortingLayerId(int topLayer);

        #region Unity lifecycle

        private void OnEnable() {
            if (IsNeedUpdateLayer) {
                OnHasChanged();
            }
        }

        private void OnTransformParentChanged() {
            if (IsNeedUpdateLayer) {
                OnHasChanged();
            }
        }

        #endregion

        #region CustomCallback
        /// <summary>
        /// Unlike the lifecycle hooks, this path runs without the active-and-parent check.
        /// </summary>
        protected void OnCanvasLayerChanged() {
            OnHasChanged();
        }
        #endregion
    }
}
