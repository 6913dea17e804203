/*
 * Translates UI labels once on Awake: each assigned Text and TextMeshProUGUI has its current text
 * passed to ResourcesService.Translate and replaced with the result, so the text set at design
 * time acts as the lookup key. Null array entries are skipped.
 */
using Assets.Scripts.Services.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
    public class LocalizeView : MonoBehaviour
    {
        [SerializeField] private Text[] _texts;
        [SerializeField] private TextMeshProUGUI[] _textsMeshPro;

        private void Awake()
        {
            foreach (var _text in _texts)
            {
                if (_text == null) continue;
                _text.text = ResourcesService.Translate(_text.text);
            }

            foreach (var _text in _textsMeshPro)
            {
                if (_text == null) continue;
                _text.text = ResourcesService.Translate(_text.text);
            }
        }
    }
}
