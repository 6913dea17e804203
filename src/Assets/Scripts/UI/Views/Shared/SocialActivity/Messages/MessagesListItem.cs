/*
 * Row view for one chat message whose height depends on its text. GetSize measures that height by
 * putting the text into a shared hidden copy of the message template, forcing a layout pass and
 * adding padding. Repaint sets its own height that way, then fills and shows the sent or the
 * received sub-view depending on whether the sender is the local player. OnEnable and OnDisable
 * switch the enabled state of whichever sub-view's GameObject is active.
 */
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Assets.Multiplayer.Social;
using TMPro;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
    internal class MessagesListItem : ViewHolder
    {
        public override bool IsVariableSize
        {
            get { return true; }
        }

        [SerializeField] private RectTransform _messageTemplate;
        [SerializeField] private MessageSent _messageSent;
        [SerializeField] private MessageReceived _messageReceived;
        [SerializeField] private float _padding = 50f;
        /// <summary>
        /// Static, so every row shares one measuring template, created on the first GetSize call
        /// and kept afterwards.
        /// </summary>
        private static Text _labelTemplate;
        private static HorizontalLayoutGroup _layoutGroupTemplate;
        private static RectTransform _rectTransformTemplate;

        public override float GetSize(object value, RectTransform viewRect, int axis)
        {
            var adapterData = (ChatMessage)value;

            var isMsgSendedByCurPlayer = adapterData.FromPlayerId == Assets.Scripts.PlayerData.PlayerDataStorage.PlayerId;


            // The template copy is parented under the viewRect given on that first call.
            if (_labelTemplate == null)
            {
                var labelForGenerator = _messageSent.GetComponentInChildren<Text>();
                GenerateTempLabel(viewRect,labelForGenerator);
            }
            _labelTemplate.text = adapterData.MessageBody.Text;
            // Layout is forced so preferredHeight reflects the new text; a preferred height of 80
            // with the default padding of 50 returns 130.
            _labelTemplate.CalculateLayoutInputHorizontal();
            _labelTemplate.CalculateLayoutInputVertical();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rectTransformTemplate);
            var preferredHeight = _layoutGroupTemplate.preferredHeight;
            return preferredHeight + _padding;
        }

        private void GenerateTempLabel(RectTransform parent, Text templateText)
        {
            var go1 = Object.Instantiate(_messageTemplate.gameObject, parent);
            _layoutGroupTemplate = go1.GetComponent<HorizontalLayoutGroup>();
            _labelTemplate = go1.GetComponentInChildren<Text> ();
            _rectTransformTemplate = go1.GetComponent<RectTransform>();
        }

        public void Repaint(ChatMessage message, string chatId)
        {
            // The height is set before content is filled, since it depends only on the message
            // text.
            UpdateSize(message);
            var isMsgSendedByCurPlayer = message.FromPlayerId == Assets.Scripts.PlayerData.PlayerDataStorage.PlayerId;

            if (isMsgSendedByCurPlayer)
            {
                _messageSent.Repaint(message, message.FromPlayerId,chatId);
            }
            else
            {
                _messageReceived.Repaint(message, message.FromPlayerId, chatId);
            }
            // Exactly one of the two sub-views stays active for each row.
            _messageSent.gameObject.SetActive(isMsgSendedByCurPlayer);
            _messageReceived.gameObject.SetActive(!isMsgSendedByCurPlayer);
        }

        private void OnEnable()
        {
            // Only a sub-view whose GameObject is active has its component toggled.
            if (_messageReceived.gameObject.activeSelf)
            {
                _messageReceived.enabled=true;
            }
            if (_messageSent.gameObject.activeSelf)
            {
                _messageSent.enabled = true;
            }
        }

        private void OnDisable()
        {
            if (_messageReceived.gameObject.activeSelf)
            {
                _messageReceived.enabled = false;
            }
            if (_messageSent.gameObject.activeSelf)
            {
                _messageSent.enabled = false;
            }
            }

        private void UpdateSize(ChatMessage message)
        {
            // Axis 1 is the vertical one; the width is kept and only the height is replaced.
            rectTransform.sizeDelta =new Vector2(rectTransform.sizeDelta.x, GetSize(message, rectTransform,1));
        }
    }
}
