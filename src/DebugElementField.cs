/*
 * Debug-panel element that shows one line of text in its Text component.
 */
using UnityEngine.UI;

public class DebugElementField : DebugCategoryElement
{
    public Text Value;

    public void SetValue(string value)
    {
        Value.text = value;
    }
}
