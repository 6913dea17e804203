/*
 * Feeds a chat's ChatMessage list to the infinite scroll, using one element category and
 * MessagesListItem as the holder for every row. Repaint swaps in the data, with an empty list for
 * a null history, notifies the scroll and can jump to the bottom. OnBindViewHolder tracks the
 * direction of binding and raises OnScrollToStart or OnScrollToEnd once when binding moves into
 * the outer six items on that side. It fires again only after binding leaves that zone.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.UI;
using Assets.Multiplayer.Social;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
    internal class MessagesScrollAdapter : ScrollAdapter<ChatMessage, ElementCategory>
    {
        /// <summary>
        /// With 40 items, positions 0 to 6 form the start zone and 34 to 39 the end zone.
        /// </summary>
        private const int ItemsLeftToStartPageLoading = 6;
        private int _itemCount;


        /// <param name="owner">Owner</param>
        /// <param name="getObject">Get prefab by category</param>
        public MessagesScrollAdapter([NotNull] InfiniteScrollRect owner, [NotNull] Func<ElementCategory, GameObject> getObject) : base(owner, getObject)
        {
        }

        private List<ChatMessage> _customData;
        private List<ChatMessage> _emptyList;
        private string _chatId;
        /// <summary>
        /// Compared with each new position to tell which way the list is moving.
        /// </summary>
        private int _prevRepaintedPosition;
        private bool _areCloseToStart;
        private bool _areCloseToFinish;
        /// <summary>
        /// Stays false during a scroll-to-bottom repaint until the jump is done, so binds caused by
        /// redrawing do not request pages.
        /// </summary>
        private bool _isNormalizationFinished;

        private ElementCategory[] _categories = { new ElementCategory("messages_holders", "MessagePrototype") };
        public event Action OnScrollToEnd;
        public event Action OnScrollToStart;


        public override int ItemCount
        {
            get { return _itemCount; }
        }

        protected override ElementCategory[] AllElementCategories
        {
            get { return _categories; }
        }

        public void Repaint(SocialChatHistory chatHistory, string chatId, BaseScrollNotify type,bool scrollToBottom=true)
        {
            _isNormalizationFinished = !scrollToBottom;
            if (chatHistory == null)
            {
                // One empty list is created and reused for every null history.
                if (_emptyList == null) _emptyList = new List<ChatMessage>();
                _customData = _emptyList;
            }
            else _customData = chatHistory.Messages;

            _chatId = chatId;
            // The count is taken here; later changes to the history list are not seen until the
            // next Repaint.
            _itemCount = _customData.Count;
            Notify(type);

            if (scrollToBottom)
            {
                Owner.Normalize = 1;
                _isNormalizationFinished = true;
            }
        }

        public override object ElementType(int position)
        {
            return _categories[0];
        }

        public override Type GetHolderType(int position)
        {
            return typeof(MessagesListItem);
        }

        public override void OnBindViewHolder(ViewHolder viewHolder, int position)
        {
            // The start zone is checked first, so in short lists low positions never reach the
            // end-zone check.
            if (position <= ItemsLeftToStartPageLoading)
            {
                if (!_areCloseToStart && _prevRepaintedPosition > position && _isNormalizationFinished && OnScrollToStart != null)
                {
                    _areCloseToStart = true;
                    OnScrollToStart();
                }
            }
            else
            {
                // Leaving the start zone re-arms its event; the end event is re-armed only in the
                // middle region.
                _areCloseToStart = false;
                if (position >= _itemCount - ItemsLeftToStartPageLoading)
                {
                    if (!_areCloseToFinish && _prevRepaintedPosition < position && _isNormalizationFinished && OnScrollToEnd != null)
                    {
                        _areCloseToFinish = true;
                        OnScrollToEnd();
                    }
                }
                else
                {
                    _areCloseToFinish = false;
                }
            }

            base.OnBindViewHolder(viewHolder, position);
            var listItem = viewHolder as MessagesListItem;
            
            // Guards against a position beyond the current data and logs the mismatch instead of
            // binding.
            if(_customData.Count > position)
            {
                listItem.Repaint(_customData[position], _chatId);
            }
            else
            {
                UnityEngine.Debug.LogError($"OnBindViewHolder: data count less then position!");
                UnityEngine.Debug.LogError($"_customData.Count = {_customData.Count}");
                UnityEngine.Debug.LogError($"position = {position}");
            }

            // Recorded after binding so the next call can compare direction.
            _prevRepaintedPosition = position;
        }

        public override object GetValue(int position)
        {
            return _customData[position];
        }
    }
}
