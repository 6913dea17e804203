/*
 * Shows one chat's messages in an infinite scroll list and keeps that list sized around the
 * on-screen keyboard and the growing input field. It also asks the server for more history pages
 * when the adapter reports that the list is near an edge. Repaint reads the chat history from
 * SocialModel, creates the adapter on its first call, marks the newest incoming message read and
 * redraws. Awake records the scroll view's starting offsets and height, which
 * HandleSmallContentCase uses as its baseline. A page request sets _areWaitingMessagesPage, and
 * the "ChatHistory" callback registered in OnShow then redraws without jumping to the bottom,
 * shifting content so the visible messages stay in place.
 */
using JetBrains.Annotations;
using Zentenex.Modules.InfiniteScroll;
using UnityEngine.UI;
using UnityEngine;
using Assets.Multiplayer;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
    internal class MessagesList : HideableView
    {
        /// <summary>
        /// Passes the scroll's normalized position straight through; 1 is the bottom, as
        /// OnScrollToBottomButtonClick shows.
        /// </summary>
        public float ContentPositionNormalized
        {
            get { return _scroll.Normalize; }
        }

        public float ScrollViewHeight
        { get
         {
                // Looks up the RectTransform on first use in case this runs before Awake has
                // cached it.
                if(_scrollViewRectTransform==null) _scrollViewRectTransform = _scroll.GetComponent<RectTransform>();
                return _scrollViewRectTransform.rect.height;
                                        }
        }

        /// <summary>
        /// Compared with the absolute change of the input block, so a change of 12 repaints and a
        /// change of 8 does not.
        /// </summary>
        private const float InputHeightChangeToRepaintList = 10; // if input field size change from start to current its repaint scroll view
        /// <summary>
        /// Content-space distance that must remain below the viewport before the scroll-to-bottom
        /// button appears.
        /// </summary>
        private const float DistanceFromBottomToShowButton = 200;
        [SerializeField] private GameObject _emptyObj;
        [SerializeField] private InfiniteScrollRect _scroll;
        [SerializeField] private Button _scrollToBottomButton;
        [SerializeField] private GameObject _loadingObj;
        [SerializeField] private InputFieldSizeController _inputFieldSizeController;
        [SerializeField] private ViewWithKeyboardResizer _viewWithKeyboardResizer;
        private string _chatId = string.Empty;
        private RectTransform _scrollViewRectTransform;
        private MessagesScrollAdapter _scrollAdapter;
        private bool _wasScrollAdapterInited;
        private SocialChatHistory _chatData;
        /// <summary>
        /// Holds float.MinValue until Awake stores the real starting height.
        /// </summary>
        private float _scrollViewHeightOnStart = float.MinValue;
        private Vector2 _scrollViewOffsetMinOnStart;
        private Vector2 _scrollViewOffsetMaxOnStart;
        private float _prevScrollContentHeight;
        /// <summary>
        /// Set when a page is requested; history responses only redraw and reposition the list
        /// while this is true.
        /// </summary>
        private bool _areWaitingMessagesPage;
        public void Repaint(string chatId)
        {
            // May be null; the adapter then draws an empty list.
            _chatData = SocialModel.Instance.GetChatHistoryById(chatId);
            _chatId = chatId;
            // True when there is nothing to show, so the empty placeholder is visible.
            var hasHistory = _chatData == null ||  _chatData.MessagesCount == 0;
            _emptyObj.SetActive(hasHistory);

            // The adapter is built once, lazily, on the first Repaint rather than in Awake.
            if (_wasScrollAdapterInited == false) InitScrollAdapter();

            if(_chatData!=null && _chatData.Messages.Count > 0)
            {
                var mess = _chatData.Messages;
                ChatMessage lastReceivedMsg = null;
                var localPlayerId = Assets.Scripts.PlayerData.PlayerDataStorage.PlayerId;
                // Walks backwards to find the newest message not sent by the local player; the
                // player's own messages are skipped.
                for (int i = mess.Count - 1; i >= 0; i--)
                {
                    var curMsg = mess[i];
                    if (curMsg.FromPlayerId == localPlayerId) continue;
                    lastReceivedMsg = curMsg;
                    break;
                }

                // The read mark is sent only when that message does not already have the received
                // status.
                if (lastReceivedMsg != null && lastReceivedMsg.MessageStatus != ChatMessage.Status.received)
                {
                    MultiplayerController.Instance.MarkReadMessage(chatId, lastReceivedMsg.Id);
                }
            }

            // Redraw first so the content height reflects the current messages before
            // HandleSmallContentCase measures it.
            _scrollAdapter.Repaint(_chatData, chatId, BaseScrollNotify.Redraw);
            HandleSmallContentCase();

            _scrollAdapter.Repaint(_chatData, chatId, BaseScrollNotify.Redraw);//if on last repain all messages too small it make next repaint
        }
        protected override void OnShow()
        {
            // Subscribed on show and removed on hide, so page responses are only handled while the
            // list is visible.
            SocialModel.Instance.AddCallback("ChatHistory", OnLoadChatHistoryPage);
            _scroll.SetActive(true);
        }
        protected override void OnHide()
        {
            // Skips removal when the model singleton is gone, as during teardown.
            if(InstanceBase<SocialModel>.IsInitialized) SocialModel.Instance.RemoveCallback("ChatHistory", OnLoadChatHistoryPage);
            if(_scroll.IsAwakeComplete) _scroll.SetActive(false);
        }
        private void Awake()
        {
            _scrollViewRectTransform = _scroll.GetComponent<RectTransform>();
            // Offsets are captured before any shifting so later code can compute and restore from
            // the original layout.
            _scrollViewOffsetMinOnStart = _scrollViewRectTransform.offsetMin;
            _scrollViewOffsetMaxOnStart = _scrollViewRectTransform.offsetMax;
            _scrollViewHeightOnStart = ScrollViewHeight;
            _scrollToBottomButton.gameObject.SetActive(false);
        }
        private void Start()
        {
            // Falls back to searching parents when the field was not assigned in the inspector.
            if (_viewWithKeyboardResizer == null)
            { Debug.Log("_viewWithKeyboardResizer == null in MessagesList.cs");
                _viewWithKeyboardResizer = GetComponentInParent<ViewWithKeyboardResizer>();
            }
            // Clears first so subscribing again never doubles handlers; this must follow the
            // fallback above, because ClearEvents uses _viewWithKeyboardResizer.
            ClearEvents();
            _viewWithKeyboardResizer.OnKeyboardVisibilityChangeEvent += OnKeyboardVisibilityChange;
            _inputFieldSizeController.OnChangeSize += OnInputFieldChangeSize;
            _scrollToBottomButton.onClick.AddListener(OnScrollToBottomButtonClick);
            _scroll.OnNormolizePositionChange.AddListener(OnNormalizedPositionChange);
        }

        private void OnDestroy()
        {
            ClearEvents();
            // The adapter exists only after the first Repaint, so its events are unhooked only
            // then.
            if (_scrollAdapter != null)
            {
                _scrollAdapter.OnScrollToEnd -= OnScrollToEnd;
                _scrollAdapter.OnScrollToStart -= OnScrollToStart;
            }
        }

        private void ClearEvents()
        {
            _viewWithKeyboardResizer.OnKeyboardVisibilityChangeEvent -= OnKeyboardVisibilityChange;
            _inputFieldSizeController.OnChangeSize -= OnInputFieldChangeSize;
            _scroll.OnNormolizePositionChange.RemoveListener(OnNormalizedPositionChange);
            _scrollToBottomButton.onClick.RemoveListener(OnScrollToBottomButtonClick);
        }

        /// <summary>
        /// Moves the bottom edge by the delta; a positive value raises it and shortens the view.
        /// </summary>
        private void ShiftScrollViewFromBottom(float offsetMinYDelta,float inputHeight=0)
        {
            _scrollViewRectTransform.offsetMin = new Vector2(_scrollViewRectTransform.offsetMin.x, _scrollViewRectTransform.offsetMin.y + offsetMinYDelta);
        }

        /// <summary>
        /// Computes free space as start height minus content height, keyboard height and input
        /// growth. With 1000, 300, 400 and 50 this gives 250, so the top edge drops 250 below its
        /// start offset and the short message list sits just above the input. When there is no free
        /// space and the top edge is off its start offset by more than 0.1, it is restored and the
        /// list redrawn. Returns true only in the shrinking case.
        /// </summary>
        private bool HandleSmallContentCase()
        {
            bool isChanged = false;
            var curHeight = _scroll.Content.RectTransform.rect.height;
            var keyboardHeight = _viewWithKeyboardResizer.KeyboardHeight;
            float deltaInsideScrollViewOffset = 0;
            deltaInsideScrollViewOffset = (_scrollViewHeightOnStart - curHeight - keyboardHeight) - _inputFieldSizeController.InputHeightDeltaFromStart;

            if (deltaInsideScrollViewOffset > 0)
            {
                _scrollViewRectTransform.offsetMax = new Vector2(_scrollViewRectTransform.offsetMax.x, _scrollViewOffsetMaxOnStart.y - deltaInsideScrollViewOffset);
                isChanged = true;
            }
            else if (Mathf.Abs(_scrollViewRectTransform.offsetMax.y - _scrollViewOffsetMaxOnStart.y) > 0.1f)
            {
                _scrollViewRectTransform.offsetMax = _scrollViewOffsetMaxOnStart;
                _scrollAdapter.Repaint(_chatData, _chatId, BaseScrollNotify.Redraw);
            }

            _prevScrollContentHeight = curHeight;

            return isChanged;
        }

        private void OnNormalizedPositionChange(float normalizedPosition)
        {
            var contentHeight= _scroll.ContentHeight;
            var possibleOverflow = 50;
            // The starting height is scaled by the world scale and allowed 50 units of overflow
            // before the content counts as taller than the view.
            var isContentGoesOverScroll = _scrollViewHeightOnStart * _scroll.transform.lossyScale.y + possibleOverflow < contentHeight;

            // The remaining distance is content height times one minus the position: 2000 at 0.8
            // leaves 400, above 200, so the button shows.
            _scrollToBottomButton.gameObject.SetActive(isContentGoesOverScroll && (contentHeight - contentHeight * normalizedPosition) > DistanceFromBottomToShowButton);
        }
        private void OnInputFieldChangeSize(float inputBlockHeightChange)
        {
            // Small changes are ignored; larger ones shift the bottom edge by the input's delta
            // and rebuild the list.
            if (Mathf.Abs(inputBlockHeightChange) > InputHeightChangeToRepaintList)
            {
                ShiftScrollViewFromBottom(_inputFieldSizeController.InputHeightDelta, _inputFieldSizeController.InputHeight);
                Repaint(_chatId);
            }
        }

        private void OnKeyboardVisibilityChange(bool isKeyboardVisible)
        {
            // Ignored until a Repaint has loaded data and created the adapter.
            if (_chatData == null || _scrollAdapter == null) return;

            var isSmallContent=HandleSmallContentCase();
            _scrollAdapter.Repaint(_chatData, _chatId, BaseScrollNotify.Redraw);

            // When the list was shortened to fit, it is pinned to the bottom after the redraw.
            if (isSmallContent) _scroll.Normalize = 1;
        }

        private void OnScrollToBottomButtonClick()
        {
            // Velocity is cleared first so leftover inertia does not move the list away from the
            // bottom.
            _scroll.ResetVelocity();
            _scroll.Normalize = 1;
        }

        private void InitScrollAdapter()
        {
            _scrollAdapter = new MessagesScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
            // Removing before adding keeps each handler attached only once.
            _scrollAdapter.OnScrollToEnd -= OnScrollToEnd;
            _scrollAdapter.OnScrollToStart -= OnScrollToStart;
            _scrollAdapter.OnScrollToEnd += OnScrollToEnd;
            _scrollAdapter.OnScrollToStart += OnScrollToStart;
            _scroll.SetAdapter(_scrollAdapter);
            _wasScrollAdapterInited = true;
        }

        private void OnScrollToStart()
        {
            // Requests the page after MaxPageNumber if it is below PagesCount; this path shows no
            // loading indicator.
            var page = _chatData.MaxPageNumber+1;
            if (page < _chatData.PagesCount)
            {
                MultiplayerController.Instance.GetChatHistory(_chatId, page);
                _areWaitingMessagesPage = true;
            }
        }

        private void OnScrollToEnd()
        {
            // Requests the page before MinPageNumber while it is not negative, and shows the
            // loading indicator.
            var page = _chatData.MinPageNumber-1;
            if (page >=0)
            {
                MultiplayerController.Instance.GetChatHistory(_chatId, page);
                _areWaitingMessagesPage = true;
                ShowLoading(true);
            }
        }

        private void OnLoadChatHistoryPage(System.EventArgs obj)
        {
            // The cast assumes every "ChatHistory" event carries SocialChatHistoryEventArgs.
            var evtArgs = (Assets.Multiplayer.EventArguments.Social.SocialChatHistoryEventArgs)obj;
            if (evtArgs.IsSuccess)
            {
                // Height is measured before and after the redraw; growing from 1500 to 2100 moves
                // content by 600, so the messages in view stay put.
                var prevContentHeight = _scroll.Content.RectTransform.rect.height;
                if (_areWaitingMessagesPage)
                {
                    _scrollAdapter.Repaint(_chatData, _chatId, BaseScrollNotify.Redraw, scrollToBottom: false);
                    var curContentHeight = _scroll.Content.RectTransform.rect.height;
                    var moveDelta = curContentHeight - prevContentHeight;
                    _scroll.MovePositionContent(moveDelta);
                   _areWaitingMessagesPage = false;
                    ShowLoading(false);
                }
            }
            else if (_areWaitingMessagesPage)
            {
                _areWaitingMessagesPage = false;
                ShowLoading(false);
            }
        }
        private void ShowLoading(bool state) => _loadingObj.SetActive(state);
    }
}
