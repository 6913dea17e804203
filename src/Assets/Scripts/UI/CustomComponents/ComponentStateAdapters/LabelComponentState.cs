/*
 * State adapter that writes a label's text, optionally translated through ResourcesService and
 * then formatted with stored arguments, and optionally recolors the label.
 */
using Assets.Scripts.Services.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class LabelComponentState : ComponentStateAdapter {
        [SerializeField]
        private string _textValue;
        [SerializeField]
        private bool _localizeTextValue;
        [SerializeField]
        private bool _isCustomTextColor;
        [SerializeField]
        private Color _textColor;
        [SerializeField]
        private Text _text;

        [SerializeField]
        private bool _haveArguments;
        [SerializeField]
        private string[] _argumentsData;

        /// <summary>
        /// The arguments are stored for the next Apply and take effect only when _haveArguments is
        /// set.
        /// </summary>
        public void SetArguments(params string[] arguments) {
            _argumentsData = arguments;
        }

        public override void Apply() {
            string text = _localizeTextValue ? ResourcesService.Translate(_textValue) : _textValue;

            if (_haveArguments) {
                // Formatting runs after translation, so placeholders such as {0} belong in the
                // translated string. For example, "Level {0}" with arguments ["5"] gives "Level
                // 5". Fewer arguments than placeholders throws FormatException.
                text = string.Format(text, _argumentsData);
            }

            _text.text = text;

            if (_isCustomTextColor) {
                _text.color = _textColor;
            }
        }
    }
}
