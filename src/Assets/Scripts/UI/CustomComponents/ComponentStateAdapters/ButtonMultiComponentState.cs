/*
 * State adapter that, when applied, swaps a button's click handlers, tints its target graphic and
 * sets its label text, translating it through ResourcesService when _isNeedLocalize is set.
 */
using Assets.Scripts.Services.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class ButtonMultiComponentState : ComponentStateAdapter {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private string _textValue;
        [SerializeField]
        private bool _isNeedLocalize;
        [SerializeField]
        private Color _color;
        [SerializeField]
        private Button.ButtonClickedEvent _onClick;


        public override void Apply() {
            // Replaces the whole onClick event object, so listeners that code added to the
            // previous event object no longer fire on clicks.
            _button.onClick = _onClick;
            _button.targetGraphic.color = _color;
            _text.text = _isNeedLocalize ? ResourcesService.Translate(_textValue) : _textValue;
        }
    }
}
