/*
 * Applies the linked sorting order plus the offset, and the linked sorting layer, to a particle
 * system renderer on this object, so its particles sort relative to the linked reference; values
 * are written only when they change.
 */
using UnityEngine;

namespace SelsaVel.Helper.UI.CanvasLayerController
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class OffsetLayerParticleOrder : BaseLayerController<ParticleSystemRenderer>
    {
        protected override void UpdateLayer(int topLayer) {
            int newSortingOrder = topLayer + _offset;

            if (_current.sortingOrder != newSortingOrder) {
                _current.sortingOrder = newSortingOrder;
            }
        }

        protected override void UpdateSortingLayerId(int sortingLayerId) {
            if (_current.sortingLayerID != sortingLayerId) {
                _current.sortingLayerID = sortingLayerId;
            }
        }
    }
}
