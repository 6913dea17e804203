/*
 * Top-level social screen holding the friends list, the chats list and the tab controller. Show
 * subscribes to the model's data validation events and starts validation; while it runs, the
 * waiting object shows and the tabs are disabled. After a successful validation following a close
 * or RedrawAfterDataValidation, it reopens the last chat, keeps the current tab or uses the
 * default tab. Clicking a friend or a chat opens its chat block and remembers that player for this
 * restore.
 */
using Assets.Multiplayer.Social;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using UINavigator.Core.UIViewComponents;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
    internal class SocialActivity : BaseUIView
    {
        [SerializeField] private FriendsList _friendsList;
        [SerializeField] private ChatsTab.ChatsList _chatsList;
        [SerializeField] private SocialTabs _tabsController;
        [SerializeField] private GameObject _validationWaitingObj;
        [Space(20)]
        [SerializeField] private SocialTabs.Type _defaultTab = SocialTabs.Type.Friends;
        private SocialPlayerInfo _lastInterlocutor;
        /// <summary>
        /// Starts true, is set true on close and by RedrawAfterDataValidation, and false after a
        /// successful validation; it decides whether tabs are rebuilt.
        /// </summary>
        private bool _isClosed = true;

        public void OpenChatBlock(SocialPlayerInfo playerInfo)
        {
            _lastInterlocutor = playerInfo;
            _tabsController.OpenChatBlock(playerInfo);
        }
        public void SwitchTab(SocialTabs.Type tab)
        {
            _tabsController.SwitchTo(tab);
        }

        public void RedrawAfterDataValidation()
        {
            _isClosed = true;
            SocialModel.Instance.ValidateCachedData();
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }


        public override IEnumerator Show()
        {
            // Clearing first keeps repeated Show calls from subscribing twice.
            ClearEvents();
            SocialModel.Instance.DataValidationStarted += OnDataValidationStarted;
            SocialModel.Instance.DataValidationCompleted += OnDataValidationCompleted;
            // The close action is set only if none exists yet.
            if(Closed==null) SetClosedAction(OnClose);
            SocialModel.Instance.ValidateCachedData();
            return base.Show();
        }
        protected override void Awake()
        {
            _friendsList.SetOnItemClickAction(OpenChatBlock);
            _chatsList.SetOnItemClickAction(OpenChatBlock);
        }

        private void OnDestroy()
        {
            ClearEvents();
        }

        private void OnClose(UIView uiView)
        {
            // Tabs are reset to None so the next validation chooses the tab again.
            _tabsController.SwitchTo(SocialTabs.Type.None);
            ClearEvents();
            _isClosed = true;
        }

        private void ClearEvents()
        {
            if(InstanceBase<SocialModel>.IsInitialized)
            {
                SocialModel.Instance.DataValidationStarted -= OnDataValidationStarted;
                SocialModel.Instance.DataValidationCompleted -= OnDataValidationCompleted;
            }
        }

        private void OnDataValidationStarted()
        {
            _validationWaitingObj.SetActive(true);
            _tabsController.Activate(false);

            // Tabs are cleared during validation only when the screen is being reopened.
            if (_isClosed) _tabsController.SwitchTo(SocialTabs.Type.None);
        }

        private void OnDataValidationCompleted(bool success)
        {
            // A failed validation leaves the waiting object shown and the tabs disabled.
            if (success)
            {
                _validationWaitingObj.SetActive(false);

                if (_isClosed)
                {
                    if(_lastInterlocutor!=null)
                    {
                        // With a remembered player and no tab or the chat tab selected, tabs reset
                        // and that player's chat reopens.
                        if (_tabsController.CurrentTab == SocialTabs.Type.None || _tabsController.CurrentTab == SocialTabs.Type.Chat)
                        {
                            _tabsController.SwitchTo(SocialTabs.Type.None);
                            _tabsController.OpenChatBlock(_lastInterlocutor);
                        }
                        else
                        {
                            // Here the current tab is neither None nor Chat, so it is switched to
                            // again.
                            var tab = _tabsController.CurrentTab == SocialTabs.Type.None ? _defaultTab : _tabsController.CurrentTab;
                            _tabsController.SwitchTo(tab);
                        }
                    }
                    else
                    {
                        // With no remembered player, the current tab stays, or the default tab is
                        // used when none is selected.
                        var tab = _tabsController.CurrentTab == SocialTabs.Type.None ? _defaultTab : _tabsController.CurrentTab;
                        _tabsController.SwitchTo(tab);
                    }
                }

                _tabsController.Activate(true);
                _isClosed = false;
            }
        }
    }
}
