/*
 * Keeps a target RectTransform sized and positioned from this object's rect, in edit mode as well
 * as at runtime. While enabled, the target's anchored position and size delta are marked as driven
 * by this component. Whenever this rect's dimensions change, the target's size becomes this size
 * plus an offset. The target is also moved to this world position plus an offset scaled by this
 * object's world scale.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    [ExecuteInEditMode]
    public class RectTransfromTracker : MonoBehaviour {

        [SerializeField]
        private RectTransform _target;
        [SerializeField]
        private Vector2 _offestPosition;
        [SerializeField]
        private Vector2 _offestSizeDelta;

        [SerializeField]
        private DrivenRectTransformTracker _dt;

        private void OnEnable()
        {
            // A new tracker on every enable, cleared first, so the only drivers are the ones added
            // below.
            _dt = new DrivenRectTransformTracker();
            _dt.Clear();
            if(_target != null)
            {
                _dt.Add(this, this._target, 
                    DrivenTransformProperties.AnchoredPosition |
                    DrivenTransformProperties.SizeDelta);
                // Syncs right away instead of waiting for the first dimension change.
                OnRectTransformDimensionsChange();
            }
        }

        private void OnDisable()
        {
            // Releases the driven properties so they can be edited again while this object is
            // disabled.
            _dt.Clear();
        }

        void OnRectTransformDimensionsChange()
        {
            var self = (RectTransform) this.transform;
            _target.sizeDelta = (self.sizeDelta + _offestSizeDelta);
            
            var scale = self.transform.lossyScale;
            // The Vector2 offset becomes a Vector3 with z = 0; a world scale of (2,2,1) turns
            // offset (10,5) into (20,10,0).
            scale.Scale(_offestPosition);
            _target.position = self.position + scale;
        }

    }
}
