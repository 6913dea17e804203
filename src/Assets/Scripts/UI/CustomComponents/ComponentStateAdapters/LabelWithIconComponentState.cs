/*
 * Label state that also points a ResourcesImage at the icon with _iconId and tints it when
 * _isCustomIconColor is set. The label part runs first, through LabelComponentState.Apply.
 */
using Zentenex.Modules.ResourcesUI;
using UnityEngine;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class LabelWithIconComponentState : LabelComponentState {
        [SerializeField]
        private string _iconId;
        [SerializeField]
        private bool _isCustomIconColor;
        [SerializeField]
        private Color _iconColor;
        [SerializeField]
        private ResourcesImage _icon;

        public override void Apply() {
            base.Apply();
            _icon.UpdateValue(_iconId);
            if (_isCustomIconColor) {
                _icon.color = _iconColor;
            }
        }
    }
}
