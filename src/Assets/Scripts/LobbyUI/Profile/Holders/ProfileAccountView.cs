/*
 * Shows whether one serialized auth provider is bound to the player's account and lets the player
 * bind or unbind it. A bind goes through AuthManager.RegisterExtended, and an unbind goes through
 * MultiplayerController.RemoveProvider. While a request is pending, both buttons are locked and a
 * loading object is shown. The buttons are unlocked again by an AuthManager failure for this
 * provider, or by the server's "BindProvider" or "SwitchAccount" callback. Server subscriptions
 * follow the component's enabled state. The two pending-provider fields remember which request is
 * outstanding, so that the result dialog appears only once the server's status map confirms the
 * change.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer.EventArguments;
using Zentenex.Architecture.BaseClasses;
using Assets.Multiplayer;
using Assets.Scripts.Authentication;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Profile.Holders
{
    internal class ProfileAccountView : MonoBehaviour
    {
        [SerializeField]
        private AuthProvider _provider;
        [SerializeField]
        private Button _bindButton;
        [SerializeField]
        private Button _unbindButton;
        [SerializeField]
        private GameObject _bindedObj;
        [SerializeField]
        private GameObject _unbindedObj;
        [SerializeField]
        private GameObject _loadingObj;

        /// <summary>
        /// These hold the provider of an outstanding bind or unbind request, with None meaning
        /// nothing is pending. Each is set when its button is clicked and cleared only inside the
        /// result dialog's setup callback.
        /// </summary>
        private AuthProvider _providerWaitingForBind = AuthProvider.None;
        private AuthProvider _providerWaitingForUnbind = AuthProvider.None;

        private void OnEnable()
        {
            // Removing the handlers before adding them means that enabling the view again leaves a
            // single registration of each handler rather than two.
            UnsubscribeFromServerEvents();
            SubscribeOnServerEvents();
            // Pending flags are reset on every enable, so a request started during an earlier
            // activation never produces a result dialog now.
            _providerWaitingForBind = AuthProvider.None;
            _providerWaitingForUnbind = AuthProvider.None;
            // The unbound state and unlocked buttons are shown first; the state is corrected once
            // the stored provider statuses are read.
            SetState(false);
            SetButtonsInteractability(true);

            InstanceBase<AuthManager>.Execute(() =>
            {
                bool isProviderActive;
                // TryGetValue leaves the flag false when the provider is absent from the
                // dictionary, so a missing entry is shown as unbound.
                PlayerDataStorage.AuthProvidersInfo.ProviderStatuses.TryGetValue(_provider, out isProviderActive);
                SetState(isProviderActive);
            });
        }

        private void OnDisable()
        {
            UnsubscribeFromServerEvents();
        }

        private void Start()
        {
            SubscribeOnUIEvents();

            // None and Local are not bindable providers for this view; the problem is only logged,
            // and the view keeps working with that value.
            if (_provider == AuthProvider.None || _provider == AuthProvider.Local)
            {
                FullLogs.LogError("ProfileAccountView_error", "Incorrect auth provider settings " + _provider + ".");
            }
        }

        private void OnDestroy()
        {
            UnsubscribeFromUIEvents();
            UnsubscribeFromServerEvents();
        }

        private void SubscribeOnUIEvents()
        {
            _bindButton.onClick.AddListener(OnBindButtonClick);
            _unbindButton.onClick.AddListener(OnUnbindButtonClick);
        }

        private void UnsubscribeFromUIEvents()
        {
            _bindButton.onClick.RemoveListener(OnBindButtonClick);
            _unbindButton.onClick.RemoveListener(OnUnbindButtonClick);
        }

        private void SubscribeOnServerEvents()
        {
            InstanceBase<MultiplayerModel>.Execute(() =>
            {
                InstanceBase<MultiplayerModel>.Instance.AddCallback("Authorization", OnExtendedRegistrationCompleted, false);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("BindProvider", OnProviderBinded, false);
                InstanceBase<MultiplayerModel>.Instance.AddCallback("SwitchAccount", OnAccountSwitched, false);
            });

            InstanceBase<AuthManager>.Execute(() =>
            {
                InstanceBase<AuthManager>.Instance.AuthProviderCallbackReceived += OnAuthProviderCallbackReceived;
            });
        }

        private void UnsubscribeFromServerEvents()
        {
            if (InstanceBase<MultiplayerModel>.IsInitialized)
            {
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("Authorization", OnExtendedRegistrationCompleted);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("BindProvider", OnProviderBinded);
                InstanceBase<MultiplayerModel>.Instance.RemoveCallback("SwitchAccount", OnAccountSwitched);
            }

            if (InstanceBase<AuthManager>.IsInitialized)
            {
                InstanceBase<AuthManager>.Instance.AuthProviderCallbackReceived -= OnAuthProviderCallbackReceived;
            }
        }

        /// <summary>
        /// Only a failure for this view's own provider unlocks the buttons. On success the buttons
        /// stay locked until the server's "BindProvider" callback arrives.
        /// </summary>
        private void OnAuthProviderCallbackReceived(AuthProvider provider, bool success)
        {
            if (provider == _provider && !success)
            {
                SetButtonsInteractability(true);
            }
        }

        /// <summary>
        /// The click does nothing unless AuthManager is initialized. Otherwise it marks the bind as
        /// pending and locks the buttons.
        /// </summary>
        private void OnBindButtonClick()
        {
            if (InstanceBase<AuthManager>.IsInitialized)
            {
                InstanceBase<AuthManager>.Instance.RegisterExtended(_provider);
                _providerWaitingForBind = _provider;
                SetButtonsInteractability(false);
            }
        }

        private void OnUnbindButtonClick()
        {
            // Sends the removal request and marks the unbind as pending. For Google and VK it also
            // calls the matching AuthManager sign-out, but only if AuthManager is initialized.
            if (InstanceBase<MultiplayerController>.IsInitialized)
            {
                InstanceBase<MultiplayerController>.Instance.RemoveProvider(_provider);
                _providerWaitingForUnbind = _provider;
                SetButtonsInteractability(false);

                if (InstanceBase<AuthManager>.IsInitialized)
                {
                    if (_provider == AuthProvider.Google)
                    {
                        InstanceBase<AuthManager>.Instance.GoogleSignOut();
                    }

                    if (_provider == AuthProvider.VK)
                    {
                        InstanceBase<AuthManager>.Instance.VKSignOut();
                    }
                }
            }
        }

        /// <summary>
        /// Only unlocks the buttons here; the account-selection dialog for this event is shown by
        /// ProfileAccountsViewHolder.
        /// </summary>
        private void OnAccountSwitched(EventArgs obj)
        {
            SetButtonsInteractability(true);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the callback carries any type other than
        /// BindProviderEventArgs. The displayed state is refreshed before the pending checks run.
        /// Both checks can run on the same callback, and each shows a dialog only when the status
        /// matches the expected direction.
        /// </summary>
        private void OnProviderBinded(EventArgs obj)
        {
            BindProviderEventArgs scenarioArgs = (BindProviderEventArgs)obj;
            DetermineState(scenarioArgs.AuthProvidersInfo.ProviderStatuses);
            SetButtonsInteractability(true);

            if (_providerWaitingForBind != AuthProvider.None)
            {
                ProcessProviderStatusChanged(_providerWaitingForBind, true, scenarioArgs.AuthProvidersInfo.ProviderStatuses, 
                    () => _providerWaitingForBind = AuthProvider.None);
            }

            if (_providerWaitingForUnbind != AuthProvider.None)
            {
                ProcessProviderStatusChanged(_providerWaitingForUnbind, false, scenarioArgs.AuthProvidersInfo.ProviderStatuses, 
                    () => _providerWaitingForUnbind = AuthProvider.None);
            }
        }

        /// <summary>
        /// Refreshes only the bound/unbound display; it leaves the buttons and the pending flags
        /// untouched.
        /// </summary>
        private void OnExtendedRegistrationCompleted(EventArgs obj)
        {
            ExtendedRegistrationEventArgs scenarioArgs = (ExtendedRegistrationEventArgs)obj;
            DetermineState(scenarioArgs.AuthProvidersInfo.ProviderStatuses);
        }

        private void DetermineState(Dictionary<AuthProvider, bool> providerStatuses)
        {
            bool isProviderActive;
            providerStatuses.TryGetValue(_provider, out isProviderActive);
            SetState(isProviderActive);
        }

        /// <summary>
        /// Exactly one of the bound and unbound objects is visible at any time.
        /// </summary>
        private void SetState(bool isBinded)
        {
            _bindedObj.SetActive(isBinded);
            _unbindedObj.SetActive(!isBinded);
        }

        /// <summary>
        /// A dialog is shown only when the map contains the provider and its value equals
        /// isBinding. For example, with a bind pending, a status of true shows the result dialog; a
        /// status of false shows nothing and leaves the pending flag set for a later callback.
        /// </summary>
        private void ProcessProviderStatusChanged(AuthProvider provider, bool isBinding, Dictionary<AuthProvider, bool> providerStatuses, Action onSuccessAction)
        {
            if (providerStatuses.ContainsKey(provider) && providerStatuses[provider] == isBinding)
            {
                // onSuccessAction runs inside the dialog setup callback, so the pending flag is
                // cleared only when the dialog content is actually built.
                Action<ContentDialog, GameObject> showDialogAction = (contentDialog, go) =>
                {
                    go.GetComponent<AccountBindResultDialog>().Repaint(provider, isBinding);
                    if (onSuccessAction != null)
                    {
                        onSuccessAction();
                    }
                };

                ShowViewHandler.ShowContentDialog<AccountBindResultDialog>("AccountBindResultDialog", "ACCOUNT_BIND_RESULT_DIALOG_TITLE", showDialogAction);
            }
        }

        /// <summary>
        /// The loading object is always visible exactly while the buttons are non-interactable.
        /// </summary>
        private void SetButtonsInteractability(bool isInteractable)
        {
            _bindButton.interactable = isInteractable;
            _unbindButton.interactable = isInteractable;
            _loadingObj.SetActive(!isInteractable);
        }
    }
}
