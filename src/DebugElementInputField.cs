/*
 * Debug-panel element made of a text input and a button. SetValue sets the button label, the
 * starting text and a callback. Each click passes the input's current text to that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugElementInputField : DebugCategoryElement
{
    [SerializeField] private Text _btnText;
    [SerializeField] private Button _btn;
    [SerializeField] private InputField _inputField;
    private Action<string> _onClick;

    public void SetDefValue(string defInputValue)
    {
        _inputField.text = defInputValue;
    }

    public void SetValue(string defInputValue, string btnName, Action<string> onClick)
    {
        _btnText.text = btnName;
        // Each call replaces the callback but adds Click once more, so after n calls one click
        // runs the latest callback n times.
        _onClick = onClick;
        _inputField.text = defInputValue;
        _btn.onClick.AddListener(Click);
    }

    private void Click()
    {
        // The text is read when the button is clicked, so it includes any edits made after
        // SetValue.
        if (_onClick != null)
            _onClick(_inputField.text);
    }
}
