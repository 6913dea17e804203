/*
 * TextMeshPro counterpart of LabelComponentState without argument formatting. Apply sets the text,
 * translated through ResourcesService when _localizeTextValue is set, and applies _textColor only
 * when _isCustomTextColor is set.
 */
using Assets.Scripts.Services.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class LabelTextMeshComponentState : ComponentStateAdapter {
        [SerializeField]
        private string _textValue;
        [SerializeField]
        private bool _localizeTextValue;
        [SerializeField]
        private bool _isCustomTextColor;
        [SerializeField]
        private Color _textColor;
        [SerializeField]
        private TextMeshProUGUI _text;

        public override void Apply() {
            _text.text = _localizeTextValue ? ResourcesService.Translate(_textValue) : _textValue;

            // Without a custom color the text keeps its current color, including a color that
            // another state left on it.
            if (_isCustomTextColor) {
                _text.color = _textColor;
            }
        }
    }
}
