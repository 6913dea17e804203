/*
 * Shows a grid of VK friend profiles inside the friends scroll list, along with a button whose
 * action depends on VK login state. Repaint resizes the holder from the profile count, fills the
 * item slots, and switches the button label and the not-logged-in overlay. A click opens the full
 * VK friends view, signs in with VK, or starts binding VK to the account. In the bind case the
 * button stays disabled and the pending provider is remembered until a server callback for
 * authorization, binding or account switch re-enables it. Server subscriptions are renewed on
 * Start and when shown, and dropped when hidden or destroyed.
 */
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Authentication;
using Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList;
using Assets.Scripts.Helpers;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.Social;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.Shared.EventSystem;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Zentenex.Modules.InfiniteScroll;
using System;
using System.Collections.Generic;
using TMPro;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using Assets.Multiplayer.Social;

namespace Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab
{
    internal class FriendsListVKHolder : ViewHolder
    {
        public const int ItemsCount = 9;
        private const int ColumnsCount = 3;
        private const string WatchAllLocKey = "FRIENDS_VK_WATCH_ALL";
        private const string LoginVKLocKey = "FRIENDS_LOGIN_VK";

        [SerializeField]
        private Button _button;
        [SerializeField]
        private TextMeshProUGUI _buttonLabel;
        [SerializeField]
        private GameObject _notAuthObj;

        [SerializeField]
        private List<FriendsListItemVK> _items;
        /// <summary>
        /// Holder heights indexed by row count: entry 0 for no profiles, 1 for one row, and so on.
        /// The last entry covers any larger count.
        /// </summary>
        [SerializeField]
        private List<float> _heightsByAscending;

        /// <summary>
        /// Provider whose binding was started from this holder, or None when nothing is pending. It
        /// is read when the bind callback arrives to decide whether to show the result dialog.
        /// </summary>
        private AuthProvider _providerWaitingForBind = AuthProvider.None;

        /// <summary>
        /// Height comes from GetSize for the bound profiles rather than from a fixed value.
        /// </summary>
        public override bool IsVariableSize
        {
            get { return true; }
        }

        private void Start()
        {
            // Server subscriptions are dropped first because SetActive(true) also subscribes, so
            // each callback ends up registered once.
            _button.onClick.AddListener(OnButtonClick);

            UnsubscribeFromServerEvents();
            SubscribeOnServerEvents();
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnButtonClick);
            UnsubscribeFromServerEvents();
        }

        /// <summary>
        /// Order matters: the size is set first from the same array that then fills the slots, and
        /// the button state is set last.
        /// </summary>
        public void Repaint(IUserProfile[] data)
        {
            UpdateSize(data);
            ProcessItems(data);
            ProcessAuthenticationStatus();
        }

        public override float GetSize(object value, RectTransform viewRect, int axis)
        {
            if (value == null)
            {
                return 0;
            }

            IUserProfile[] profiles = value as IUserProfile[];
            // Example: 4 profiles in 3 columns give CeilToInt(1.33) = 2 rows, so the height is
            // _heightsByAscending[2] if that entry exists, otherwise the last entry.
            int rows = Mathf.CeilToInt(profiles.Length / (float)ColumnsCount);
            float resultSize = 0f;

            if (_heightsByAscending.Count > 0)
            {
                resultSize = _heightsByAscending[Mathf.Min(rows, _heightsByAscending.Count - 1)];
            }
            else
            {
                // With no heights configured, the size returned is 0 after logging.
                FullLogs.LogError("FriendsListVKHolder_GetSize_error", "Collection with holder's heights is empty.");
            }

            return resultSize;
        }

        /// <summary>
        /// Showing resets the pending bind and re-enables the button, so a bind started before the
        /// holder was hidden shows no result dialog when it completes.
        /// </summary>
        internal override void SetActive(bool value)
        {
            base.SetActive(value);

            if (value) {
                UnsubscribeFromServerEvents();
                SubscribeOnServerEvents();

                _providerWaitingForBind = AuthProvider.None;
                _button.interactable = true;
            } else
            {
                UnsubscribeFromServerEvents();
            }
        }

        private void ProcessItems(IUserProfile[] data)
        {
            // Fills up to the smaller of the slot count and the profile count. Extra profiles are
            // not shown.
            for (int i = 0, count = Mathf.Min(_items.Count, data.Length); i < count; i++)
            {
                _items[i].gameObject.SetActive(true);
                _items[i].Repaint(data[i]);
            }

            // Starts at data.Length, so when there are more profiles than slots nothing is hidden.
            for (int i = data.Length; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
        }

        private void ProcessAuthenticationStatus()
        {
            // OnButtonClick uses the same platform check, so the label and the click action agree.
            bool isAuthenticated = SocialManager.IsAuthenticatedInPlatform("VkSocialPlatform");
            _notAuthObj.SetActive(!isAuthenticated);
            _buttonLabel.text = ResourcesService.Translate(isAuthenticated ? WatchAllLocKey : LoginVKLocKey);
        }

        private bool IsVKBinded()
        {
            // A true entry in ProviderStatuses marks VK as bound. A missing key counts as not
            // bound.
            bool GoogleBindStatus = true;

            return PlayerDataStorage.AuthProvidersInfo.ProviderStatuses.ContainsKey(AuthProvider.VK) && PlayerDataStorage.AuthProvidersInfo.ProviderStatuses[AuthProvider.VK] == GoogleBindStatus;
        }

        /// <summary>
        /// Nothing happens when the player is not logged in to VK and AuthManager is not
        /// initialized.
        /// </summary>
        private void OnButtonClick()
        {
            if (SocialManager.IsAuthenticatedInPlatform("VkSocialPlatform"))
            {
                UINavigationHelper.ShowUnique<FriendsListVKActivity>();
            }
            else if(AuthManager.IsInitialized)
            {
                if (IsVKBinded())
                {
                    AuthManager.Instance.AuthenticateVK(null);
                }
                else
                {
                    // The button stays disabled until one of the server callbacks (authorization,
                    // bind or account switch) sets it interactable again.
                    AuthManager.Instance.RegisterExtended(AuthProvider.VK);

                    _providerWaitingForBind = AuthProvider.VK;
                    _button.interactable = false;
                }
            }
        }

        private void UpdateSize(IUserProfile[] data)
        {
            // Only the height (axis 1) changes. The width keeps its current value.
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x,
                GetSize(data, rectTransform, 1)
            );
        }

        private void OnLoadVKFriendsCallbackReceived(bool success)
        {
            // Failures are ignored. On success, the social activity view is redrawn only if it is
            // the current view, so it picks up the loaded VK friends.
            if (success)
            {
                Assets.Scripts.UI.Views.Shared.SocialActivity.SocialActivity currentView = NavigationController.Instance.CurrentView as Assets.Scripts.UI.Views.Shared.SocialActivity.SocialActivity;

                if (currentView != null)
                {
                    currentView.RedrawAfterDataValidation();
                }
            }
        }

        private void OnAccountSwitched(EventArgs obj)
        {
            _button.interactable = true;

            SwitchAccountEventArgs args = (SwitchAccountEventArgs)obj;

            // The selection dialog is shown only for exactly two accounts. Any other count is
            // logged.
            if (args.Accounts.Count == 2)
            {
                Action<ContentDialog, GameObject> dialogAction = delegate (ContentDialog contentDialog, GameObject go)
                {
                    go.GetComponent<AccountSelectionDialog>().Repaint(args.Accounts);
                };

                ShowViewHandler.ShowContentDialog<AccountSelectionDialog>("AccountSelectionDialog", "ACCOUNT_SELECTION_DIALOG_TITLE", dialogAction, true, null);
            }
            else
            {
                FullLogs.LogError("ProfileAccountsViewHolder_error", "OnAccountSwitched callback contains not enough accounts data");
            }
        }

        private void OnProviderBinded(EventArgs obj)
        {
            BindProviderEventArgs args = (BindProviderEventArgs)obj;

            _button.interactable = true;

            // Shows the result dialog only when this holder started the bind and the server now
            // reports that provider as bound. Other bind events just re-enable the button.
            if (_providerWaitingForBind != AuthProvider.None
                && args.AuthProvidersInfo.ProviderStatuses.ContainsKey(_providerWaitingForBind)
                && args.AuthProvidersInfo.ProviderStatuses[_providerWaitingForBind] == true)
            {
                Action<ContentDialog, GameObject> dialogAction = delegate (ContentDialog contentDialog, GameObject go)
                {
                    go.GetComponent<AccountBindResultDialog>().Repaint(_providerWaitingForBind, true);
                    // The pending provider is cleared inside the dialog callback, so it is still
                    // known while the dialog is painted.
                    _providerWaitingForBind = AuthProvider.None;
                };

                ShowViewHandler.ShowContentDialog<AccountBindResultDialog>("AccountBindResultDialog", "ACCOUNT_BIND_RESULT_DIALOG_TITLE", dialogAction, true, null);
            }
        }

        private void OnExtendedRegistrationCompleted(EventArgs obj)
        {
            ExtendedRegistrationEventArgs args = (ExtendedRegistrationEventArgs)obj;
            _button.interactable = true;
        }

        /// <summary>
        /// Registration runs through the models' Execute, so it waits until the models are
        /// available. The managers hold these keys too, so each callback is added as one of several.
        /// </summary>
        private void SubscribeOnServerEvents()
        {
            MultiplayerModel.Execute(() =>
            {
                MultiplayerModel.Instance.AddCallback("Authorization", OnExtendedRegistrationCompleted, false);
                MultiplayerModel.Instance.AddCallback("BindProvider", OnProviderBinded, false);
                MultiplayerModel.Instance.AddCallback("SwitchAccount", OnAccountSwitched, false);
            });

            SocialModel.Execute(() =>
            {
                SocialModel.Instance.VKLoadFriendsCallbackReceived += OnLoadVKFriendsCallbackReceived;
            });
        }

        private void UnsubscribeFromServerEvents()
        {
            // Guarded so it can run before the models exist, as it does on the first Start.
            if (MultiplayerModel.IsInitialized)
            {
                MultiplayerModel.Instance.RemoveCallback("Authorization", OnExtendedRegistrationCompleted);
                MultiplayerModel.Instance.RemoveCallback("BindProvider", OnProviderBinded);
                MultiplayerModel.Instance.RemoveCallback("SwitchAccount", OnAccountSwitched);
            }

            if (SocialModel.IsInitialized)
            {
                SocialModel.Instance.VKLoadFriendsCallbackReceived -= OnLoadVKFriendsCallbackReceived;
            }
        }
    }
}
