/*
 * Shows the relogin screen and reacts to the server's authorization results while it is visible.
 * It closes itself when the "Authorize" callback arrives, and it shows dialogs for a failed
 * provider login or for some server auth errors. Server callbacks follow visibility: Show removes
 * them and then adds them again, and Hide, Remove and OnDestroy remove them. The button listener,
 * by contrast, lasts for the whole life of the component. The new-game button makes the league
 * with the minimum bet current and opens the new-game dialog. Closing the view clears the auth
 * manager's logout flag when that manager is initialized.
 */
using System;
using System.Collections;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Authentication;
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.LobbyUI.Relogin;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using JetBrains.Annotations;
using Zentenex.Architecture.BaseClasses;
using UI.Extensions.UIAnimateEffects.Effects;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Config;
using Zentenex.Helper;
using Assets.Scripts.Leagues;

namespace Assets.Scripts.LobbyUI.Relogin
{
    class ReloginActivity : BaseUIView
    {
        [SerializeField][UsedImplicitly] private Button _newGameButton;
        [SerializeField][UsedImplicitly] private GameObject _loadingObj;


        /// <summary>
        /// The button listener is added once here and removed only in OnDestroy, so it stays active
        /// while the view is hidden, unlike the server callbacks.
        /// </summary>
        private void Start()
        {
            SubscribeOnUIEvents();
        }

        private void OnDestroy()
        {
            UnsubscribeFromServerEvents();
            UnsubscribeFromUIEvents();
        }

        public override IEnumerator Show()
        {
            // The loading indicator is reset on every appearance; each auth handler below also
            // turns it off when a result arrives.
            _loadingObj.SetActive(false);
            // Removing before adding keeps a repeated Show from registering each handler twice.
            // One case is OnUserNotExist calling Show while the view is already up.
            UnsubscribeFromServerEvents();
            SubscribeOnServerEvents();

            // The close action is assigned only when none is set, so an existing Closed action is
            // kept.
            if (Closed == null)
            {
                SetClosedAction(OnClose);
            }

            return base.Show();
        }

        public override IEnumerator Hide()
        {
            UnsubscribeFromServerEvents();

            return base.Hide();
        }

        public override IEnumerator Remove()
        {
            UnsubscribeFromServerEvents();

            return base.Remove();
        }

        private void OnClose(UIView uiView)
		{
            if (AuthManager.IsInitialized)
            {
                AuthManager.Instance.IsLogoutState = false;
            }
        }

        private void SubscribeOnUIEvents()
        {
            _newGameButton.onClick.AddListener(OnNewGameButtonClick);
        }

        private void UnsubscribeFromUIEvents()
        {
            _newGameButton.onClick.RemoveListener(OnNewGameButtonClick);
        }

        /// <summary>
        /// Registration goes through each manager's Execute. Removal instead checks IsInitialized,
        /// so nothing is removed from a manager that is not initialized.
        /// </summary>
        private void SubscribeOnServerEvents()
        {
            MultiplayerModel.Execute(() =>
            {
                MultiplayerModel.Instance.AddCallback("AuthError", OnAuthErrorReceived, false);
                MultiplayerModel.Instance.AddCallback("Authorize", OnAuthorized, false);
                MultiplayerModel.Instance.AddCallback("UserNotExists", OnUserNotExist, false);
            });

            AuthManager.Execute(() =>
            {
                AuthManager.Instance.AuthProviderCallbackReceived += OnAuthProviderCallbackReceived;
            });
        }

        private void UnsubscribeFromServerEvents()
        {
            if (MultiplayerModel.IsInitialized)
            {
                MultiplayerModel.Instance.RemoveCallback("AuthError", OnAuthErrorReceived);
                MultiplayerModel.Instance.RemoveCallback("Authorize", OnAuthorized);
                MultiplayerModel.Instance.RemoveCallback("UserNotExists", OnUserNotExist);
            }

            if (AuthManager.IsInitialized)
            {
                AuthManager.Instance.AuthProviderCallbackReceived -= OnAuthProviderCallbackReceived;
            }
        }

        /// <summary>
        /// A successful authorization is the only path here that closes the view itself.
        /// </summary>
        private void OnAuthorized(EventArgs obj)
        {
            Close();
        }

        private void OnAuthProviderCallbackReceived(AuthProvider provider, bool success)
        {
            _loadingObj.SetActive(false);

            // Only a failed provider callback shows a dialog. A successful one just hides the
            // loading indicator, and closing waits for the server's "Authorize" callback.
            if (!success)
            {
                ShowViewHandler.ShowContentDialog<AuthenticationFailedDialog>("AuthenticationFailedDialog", "AUTHENTICATION_FAILED_DIALOG_TITLE");
            }
        }

        private void OnAuthErrorReceived(EventArgs obj)
        {
            _loadingObj.SetActive(false);

            // The cast assumes the "AuthError" callback always carries AuthErrorEventArgs; any
            // other argument type throws InvalidCastException.
            var authErrorEventArgs = (AuthErrorEventArgs)obj;

            UnityEngine.Debug.Log("PreloaderAuthView::OnAuthErrorReceived: " + authErrorEventArgs.Error);

            // AlreadyAuthorized shows a warning message with the spinner off, and NotFound shows
            // the account-not-found dialog. ProviderError, InvalidAuthData and UnknownProvider
            // show nothing. Unknown and any unlisted value are logged as errors.
            switch (authErrorEventArgs.Error)
            {
                case AuthError.AlreadyAuthorized:
                    ShowViewHandler.ShowContentDialog<CommonMessageView>("AnotherActiveAccountDialog", "MESSAGE_WARNING_HEADER",
                     (contentDialog, go) =>
                     {
                         go.GetComponent<CommonMessageView>().SetData(new System.Collections.Generic.Dictionary<string, object>()
                         {
                             { "Text", ResourcesService.Translate("ACCOUNT_CANNOT_LOGIN_NOW") },
                             { "ShowSpinner", false},
                         });
                     });
                    break;
                case AuthError.NotFound:
                    ShowViewHandler.ShowContentDialog<AccountNotFoundDialog>("AccountNotFoundDialog", "ACCOUNT_NOT_FOUND_DIALOG_TITLE");
                    break;
                case AuthError.ProviderError:
                case AuthError.InvalidAuthData:
                case AuthError.UnknownProvider:
                    break;
                case AuthError.Unknown:
                default:
                    FullLogs.LogError("AuthErrorReceived_error", "Unknown auth error type");
                    break;
            }
        }
        /// <summary>
        /// The server's "UserNotExists" callback re-runs Show, which re-registers the callbacks and
        /// hides the loading indicator.
        /// </summary>
        private void OnUserNotExist(EventArgs args)
		{
            Show();
		}

        private void OnNewGameButtonClick()
        {
            // The league name with the minimum bet is resolved to a league object and made current
            // before the new-game dialog opens.
            string leagueName = LeaguesManager.Instance.GetLeagueWithMinimumBet();
            var league = LeaguesManager.Instance.GetLeagueByName(leagueName);
            LeaguesManager.Instance.LeagueChange(league);
            ShowViewHandler.ShowContentDialog<NewGameDialog>("NewGameDialog", "NEW_GAME_DIALOG_TITLE");
        }
    }
}
