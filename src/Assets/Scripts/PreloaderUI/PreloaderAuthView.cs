/*
 * Drives the preloader's authentication panel. Show plays the appear timeline, hides the loading
 * object and subscribes to server and AuthManager callbacks; Hide plays the disappear timeline and
 * unsubscribes. IsVisible becomes true at once in Show, but it becomes false only when the
 * director state listener reports that the disappear timeline has stopped, so code polling
 * IsVisible waits for the hide animation. A server Authorize message hides the panel and
 * UserNotExists shows it again. Error messages and failed provider callbacks hide the loading
 * object and open dialogs through ShowViewHandler.
 */
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Authentication;
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.CustomComponents;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using Extensions.Tasks.Manager;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System;
using System.Collections.Generic;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Assets.Scripts.PreloaderUI
{
    internal class PreloaderAuthView : MonoBehaviour
    {
        [SerializeField]
        private ButtonClick _newGameButton;
        [Space(15)]
        [SerializeField]
        private PlayableDirector _playableDirector;
        [SerializeField]
        private PlayableDirectorStateListener _playableDirectorStateListener;
        [SerializeField]
        private TimelineAsset _authAppearTimelineAsset;
        [SerializeField]
        private TimelineAsset _authDisappearTimelineAsset;
        [SerializeField]
        private GameObject _loadingObj;
        [SerializeField]
        private MultiComponentState _states;

        /// <summary>
        /// Hide sets this and Show clears it. A non-playing director state on the disappear
        /// timeline finishes hiding only while it is true.
        /// </summary>
        private bool _areWaitingForHiding;
        
        public bool IsVisible
        {
            get;
            private set;
        }

        private void Start()
        {
            SubscribeOnUIEvents();
            _playableDirectorStateListener.StateChanged += OnPlayableDirectorStateChanged;
            // The director stays disabled until Show, so no timeline plays before the panel is
            // first shown.
            _playableDirector.enabled = false;
        }        
        
        private void OnDestroy()
        {
            UnsubscribeFromUIEvents();
            _playableDirectorStateListener.StateChanged -= OnPlayableDirectorStateChanged;
        }

        public void Show()
        {
            // Switches the MultiComponentState to its "Main" state; HaveLastPlayGame switches it
            // to "HaveLastPlayGame".
            _states.Activate("Main");
            _playableDirector.enabled = true;
            _playableDirector.playableAsset = _authAppearTimelineAsset;
            _playableDirector.Play();
            IsVisible = true;
            _areWaitingForHiding = false;
            _loadingObj.SetActive(false);
            // Removing the callbacks before adding them back makes Show repeatable: a second call
            // starts from no subscriptions instead of adding to the existing ones.
            UnsubscribeFromServerEvents();
            SubscribeOnServerEvents();
        }

        public void Hide()
        {
            _playableDirector.playableAsset = _authDisappearTimelineAsset;
            _playableDirector.Play();
            // IsVisible stays true here; it becomes false only in OnPlayableDirectorStateChanged,
            // once this timeline stops.
            _areWaitingForHiding = true;
            UnsubscribeFromServerEvents();
        }

        public void HaveLastPlayGame()
        {
            _states.Activate("HaveLastPlayGame");
        }

        private void SubscribeOnUIEvents()
        {
            _newGameButton.onClickEvent.AddListener(OnNewGameButtonClick);
        }

        private void UnsubscribeFromUIEvents()
        {
            _newGameButton.onClickEvent.RemoveListener(OnNewGameButtonClick);
        }

        private void SubscribeOnServerEvents()
        {

            // Registration goes through Execute with a lambda rather than touching Instance
            // directly. UnsubscribeFromServerEvents instead checks IsInitialized before each
            // removal.
            MultiplayerModel.Execute(() =>
            {
                MultiplayerModel.Instance.AddCallback("AuthError", OnAuthErrorReceived, false);
                MultiplayerModel.Instance.AddCallback("Authorize", OnAuthorized, false);
                MultiplayerModel.Instance.AddCallback("UserNotExists", OnUserNotExist, false);
                MultiplayerModel.Instance.AddCallback("SwitchAccount", OnAccountSwitched, false);
            });

            AuthManager.Execute(() =>
            {
                AuthManager.Instance.AuthProviderCallbackReceived += OnAuthProviderCallbackReceived;
            });
        }

        private void UnsubscribeFromServerEvents()
        {
            // Each removal is skipped when its singleton is not initialized, so Hide or Show can
            // run before MultiplayerModel or AuthManager is up without touching Instance.
            if (MultiplayerModel.IsInitialized)
            {
                MultiplayerModel.Instance.RemoveCallback("AuthError", OnAuthErrorReceived);
                MultiplayerModel.Instance.RemoveCallback("Authorize", OnAuthorized);
                MultiplayerModel.Instance.RemoveCallback("UserNotExists", OnUserNotExist);
                MultiplayerModel.Instance.RemoveCallback("SwitchAccount", OnAccountSwitched);
            }

            if(AuthManager.IsInitialized)
            {
                AuthManager.Instance.AuthProviderCallbackReceived -= OnAuthProviderCallbackReceived;
            }
        }

        private void OnAccountSwitched(EventArgs obj)
        {
            // The cast requires the SwitchAccount callback to deliver SwitchAccountEventArgs; any
            // other type throws InvalidCastException.
            SwitchAccountEventArgs args = (SwitchAccountEventArgs)obj;

            // Runs with the dialog's GameObject, so the AccountSelectionDialog component can be
            // filled with the accounts carried by this message.
            Action<ContentDialog, GameObject> anotherAccountAction = (contentDialog, go) =>
            {
                var accountSelectionDialog = go.GetComponent<AccountSelectionDialog>();
                accountSelectionDialog.Repaint(args.Accounts);
            };
            ShowViewHandler.ShowContentDialog<AccountSelectionDialog>("AccountSelectionDialog", "ACCOUNT_SELECTION_DIALOG_TITLE", anotherAccountAction, logScreen: true);
        }

        private void OnPlayableDirectorStateChanged(PlayState state)
        {
            Debug.Log($"PreloaderAuthView Director State is {state}");
            if (_areWaitingForHiding)
            {
                // Both checks are needed, because the listener reports every state change. Only a
                // stop while the disappear timeline is assigned may disable the director and clear
                // IsVisible.
                if (state != PlayState.Playing && _playableDirector.playableAsset == _authDisappearTimelineAsset)
                {
                    _playableDirector.enabled = false;
                    IsVisible = false;
                }
            }
        }

        private void OnAuthorized(EventArgs obj)
        {
            Hide();
        }

        private void OnAuthProviderCallbackReceived(AuthProvider provider, bool success)
        {
            // The loading object is hidden on every provider result, success or failure; only a
            // failure opens a dialog.
            _loadingObj.SetActive(false);
            if (!success)
            {
                ShowViewHandler.ShowContentDialog<AuthenticationFailedDialog>("AuthenticationFailedDialog", "AUTHENTICATION_FAILED_DIALOG_TITLE", logScreen: true);
            }
        }

        private void OnAuthErrorReceived(EventArgs obj)
        {
            _loadingObj.SetActive(false);
            AuthErrorEventArgs args = (AuthErrorEventArgs)obj;
            Debug.Log("PreloaderAuthView::OnAuthErrorReceived: " + args.Error);
            // Only AlreadyAuthorized and NotFound open dialogs. InvalidAuthData, ProviderError and
            // UnknownProvider end with only the loading object hidden. Unknown, or any value not
            // listed, is logged as an error.
            switch (args.Error)
            {
                case AuthError.AlreadyAuthorized:
                    ShowViewHandler.ShowContentDialog<CommonMessageView>("AnotherActiveAccountDialog", "MESSAGE_WARNING_HEADER", (contentDialog, go) =>
                    {
                        go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
                        {
                            { "Text", ResourcesService.Translate("ACCOUNT_CANNOT_LOGIN_NOW") },
                            { "ShowSpinner", false }
                        });
                    }, true);
                    break;

                case AuthError.InvalidAuthData:
                    break;
                case AuthError.NotFound:
                    ShowViewHandler.ShowContentDialog<AccountNotFoundDialog>("AccountNotFoundDialog", "ACCOUNT_NOT_FOUND_DIALOG_TITLE", logScreen: true);
                    break;
                case AuthError.ProviderError:
                    break;
                case AuthError.UnknownProvider:
                    break;
                case AuthError.Unknown:
                default:
                    Assets.Scripts.Services.FullLogs.LogError("AuthErrorReceived_error", "Unknown auth error type");
                    break;
            }
        }

        private void OnUserNotExist(EventArgs args)
        {
            // A missing user on the server brings the panel back through Show, which also
            // re-subscribes these callbacks.
            Show();
        }

        public void OnNewGameButtonClick()
        {
            // The same readiness guard as AuthView: without a fully initialized AuthManager, the
            // click only logs an error.
            if (!AuthManager.IsCompleteItilialize)
            {
                Assets.Scripts.Services.FullLogs.LogError("PreloaderAuthView_error", "PreloaderAuthView: Attempt to use not initialized AuthManager.");
                return;
            }
            // Creates a new account from the DeviceInfo identifiers. This click does not hide the
            // panel; only a later Authorize callback does.
            MultiplayerController.Instance.NewAccount(DeviceInfo.Guid, DeviceInfo.Idfa);
        }
    }
}
