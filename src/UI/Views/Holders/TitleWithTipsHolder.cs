using TMPro;
using UnityEngine;
using Zentenex.Modules.InfiniteScroll;

namespace UI.Views.Holders
{
    /// <summary>
    /// Scroll row with a block title and an optional tip line under it; a tip that is null or
    /// empty hides the tip line.
    /// </summary>
    public class TitleWithTipsHolder : ViewHolder
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _tips;
        [SerializeField] private GameObject _tipsContainer;

        public void SetTitleWithTips(string title, string tips)
        {
            if (_title != null)
                _title.text = title;

            bool hasTips = !string.IsNullOrEmpty(tips);
            if (_tips != null)
                _tips.text = hasTips ? tips : string.Empty;

            var tipsObject = _tipsContainer != null ? _tipsContainer : (_tips != null ? _tips.gameObject : null);
            if (tipsObject != null)
                tipsObject.SetActive(hasTips);
        }
    }
}
