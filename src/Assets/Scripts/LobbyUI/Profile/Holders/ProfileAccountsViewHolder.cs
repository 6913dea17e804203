/*
 * Profile section that holds the Google and VK account views and the logout button. SetActive
 * drives the child views' enabled state, and through that their OnEnable/OnDisable subscriptions.
 * It also subscribes this holder to the server's "SwitchAccount" callback, which opens an account
 * selection dialog. Logout wipes stored tokens, logs out through AuthManager and navigates to the
 * relogin screen.
 */
using System;
using Assets.Multiplayer.EventArguments;
using Assets.VkApiForMobile.Scripts;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.InfiniteScroll;
using Assets.Multiplayer;
using Assets.Scripts.Authentication;
using Assets.Scripts.LobbyUI.Relogin;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.UIPool;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Profile.Holders
{
    internal class ProfileAccountsViewHolder : ViewHolder
    {
        [SerializeField]
        private ProfileAccountView _googleView;
        [SerializeField]
        private ProfileAccountView _vkView;
        [SerializeField]
        private Button _logoutButton;


        private void Start()
        {
            _logoutButton.onClick.AddListener(OnLogoutButtonClick);
        }

        private void OnDestroy()
        {
            UnsubscribeFromServerEvents();
            _logoutButton.onClick.RemoveListener(OnLogoutButtonClick);
        }

        /// <summary>
        /// Toggling the enabled state runs each ProfileAccountView's OnEnable or OnDisable, so the
        /// holder's visibility also controls their server subscriptions.
        /// </summary>
        internal override void SetActive(bool value)
        {
            _googleView.enabled = value;
            _vkView.enabled = value;

            if (value)
            {
                // Unsubscribing first keeps repeated SetActive(true) calls from registering the
                // callback twice.
                UnsubscribeFromServerEvents();
                SubscribeOnServerEvents();
            }
            else
            {
                UnsubscribeFromServerEvents();
            }

            base.SetActive(value);
        }

        private void SubscribeOnServerEvents()
        {
            InstanceBase<MultiplayerModel>.Execute(() =>
            {
                InstanceBase<MultiplayerModel>.Instance.AddCallback("SwitchAccount", OnAccountSwitched, false);
            });
        }

        private void UnsubscribeFromServerEvents()
        {
            if (InstanceBase<MultiplayerModel>.IsInitialized)
            {
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("SwitchAccount", OnAccountSwitched);
            }
        }

        private void OnLogoutButtonClick()
        {
            if (!InstanceBase<ClientOnlySaver>.IsCompleteItilialize && !InstanceBase<AuthManager>.IsInitialized)
            {
                return;
            }

            // The VK token and the stored "access" and "refresh" strings are cleared and saved
            // before AuthManager.Logout runs, and only then is the relogin view shown.
            VkToken.Clear();
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString("access", String.Empty);
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.SetString("refresh", String.Empty);
            InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.Save();
            InstanceBase<AuthManager>.Instance.Logout();

            ReloginActivity reloginView = UINavigatorData.GetViewByType<ReloginActivity>();
            NavigationController.Instance.Show(reloginView);
        }

        private void OnAccountSwitched(EventArgs obj)
        {
            SwitchAccountEventArgs args = (SwitchAccountEventArgs)obj;
            // The dialog is shown only for one or two accounts. Any other count, including zero,
            // is logged as an error and no dialog appears.
            if (args.Accounts.Count == 2 || args.Accounts.Count == 1)
            {
                Action<ContentDialog, GameObject> showDialogAction = (contentDialog, go) =>
                {
                    go.GetComponent<AccountSelectionDialog>().Repaint(args.Accounts);                    
                };

                ShowViewHandler.ShowContentDialog<AccountSelectionDialog>("AccountSelectionDialog", "ACCOUNT_SELECTION_DIALOG_TITLE", showDialogAction);
            }
            else
            {
                FullLogs.LogError("ProfileAccountsViewHolder_error", "OnAccountSwitched callback contains not enough accounts data");
            }
        }
    }
}
