// Stand-in for Advanced Input Field (input field asset, AdvancedInputFieldPlugin): the field's text and change event, and the live processing filter base.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AdvancedInputFieldPlugin
{
    /// <summary>
    /// A text field with no on-screen keyboard: text comes in through Text (from code or a host),
    /// and every change raises OnValueChanged with the new text.
    /// </summary>
    public class AdvancedInputField : Selectable
    {
        [Serializable]
        public class ValueChangedEvent : UnityEvent<string> { }

        [SerializeField] private string _text = string.Empty;
        [SerializeField] private ValueChangedEvent _onValueChanged = new ValueChangedEvent();

        public ValueChangedEvent OnValueChanged { get { return _onValueChanged; } }

        public string Text
        {
            get { return _text; }
            set
            {
                string text = value ?? string.Empty;
                if (text == _text) return;
                _text = text;
                _onValueChanged.Invoke(_text);
            }
        }
    }

    /// <summary>Turns the typed text into the text shown while typing, and maps the caret between the two.</summary>
    public abstract class LiveProcessingFilter : ScriptableObject
    {
        public abstract string ProcessText(string text, int caretPosition);
        public abstract int DetermineProcessedCaret(string text, int caretPosition, string processedText);
        public abstract int DetermineCaret(string text, string processedText, int processedCaretPosition);
    }
}
