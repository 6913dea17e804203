/*
 * Applies the linked order plus the offset, and the linked sorting layer, to a canvas on this
 * object. Override sorting is switched on first so that a nested canvas uses its own values. Each
 * value is written only when it differs.
 */
using UnityEngine;

namespace SelsaVel.Helper.UI.CanvasLayerController
{
    [RequireComponent(typeof(Canvas))]
    public class OffsetLayerOrder : BaseLayerController<Canvas>
    {
        protected override void OnHasChanged() {
            if (!_current.overrideSorting) {
                _current.overrideSorting = true;
            }

            base.OnHasChanged();
        }
        
        protected override void UpdateLayer(int topLayer) {
            var newSortingOrder = topLayer + _offset;
            
            if (_current.sortingOrder != newSortingOrder) {
                _current.sortingOrder = newSortingOrder;
            }
        }

        protected override void UpdateSortingLayerId(int topLayer) {
            if (_current.sortingLayerID != topLayer) {
                _current.sortingLayerID = topLayer;
            }
        }
    }
}
