/*
 * Scrollable text view: Show first expands it to its parent, loading re-enables the scroll rect
 * and moves its content back to the origin, and Remove disables scrolling before the base removal.
 * Close is overridden with an empty body, so the base closing step never runs for this view.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Dialogs
{
    public class LongTextView: BaseUIView
    {
        [SerializeField]
        private TextMeshProUGUI _textMessage;
        [SerializeField]
        private ScrollRect _scroll;
        
        public string Text
        {
            get => _textMessage.text;
            set => _textMessage.text = value;
        }

        private string _text;
        
        public override IEnumerator Show()
        {
            this.ExpandParent();
            
            return base.Show();
        }
        
        protected override IEnumerator LoadData()
        {
            _scroll.enabled = true;
            _scroll.content.anchoredPosition = Vector2.zero;
            yield break;
        }

        public override IEnumerator Remove()
        {
            _scroll.enabled = false;
            return base.Remove();
        }
        
        protected override void Close()
        {
        }

    }
}
