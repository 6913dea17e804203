/*
 * Debug-panel button. SetValue adds a click listener, and each further call adds one more instead
 * of replacing the earlier ones.
 */
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.UI;

public class DebugElementButton : DebugCategoryElement
{
    [SerializeField] private Button _button;

    public void SetValue(UnityEngine.Events.UnityAction onClick)
    {
        _button.onClick.AddListener(onClick);
    }
}
