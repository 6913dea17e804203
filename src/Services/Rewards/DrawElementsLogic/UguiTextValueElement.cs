/*
 * Does the same as TextValueElement, but writes into a TextMeshProUGUI component. Values under the
 * "chips" key are shortened as big numbers, and other values are written as plain strings.
 */
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using TMPro;

namespace Services.Rewards.DrawElementsLogic
{
    public class UguiTextValueElement : MonoBehaviour, IDrawLogic
    {
        [SerializeField] private TextMeshProUGUI _textComponent;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private LayoutElement _layoutElement;
        [SerializeField] private string _textKey;

        public string Type => "UguiTextValueElement";
        public CanvasGroup CanvasGroup => _canvasGroup;
        public LayoutElement LayoutElement => _layoutElement;

        public void Draw(JToken data)
        {
            if (_textKey == "chips")
            {
                // The token's string form is what is formatted, so a numeric chips value is
                // accepted.
                _textComponent.text = BigNumberToShortString.GetCompleteFormattedString(data.ToString());
            }
            else
            {
                // Non-chip values go through the JToken string cast and are not shortened.
                _textComponent.text = (string) data;
            }
        }

        Transform IDrawLogic.transform => transform;
    }
}
