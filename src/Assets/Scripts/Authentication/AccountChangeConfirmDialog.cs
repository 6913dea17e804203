/*
 * Asks the player to confirm switching to another account. Repaint supplies the access token and
 * shows the current player name from PlayerDataStorage. Confirm passes the stored token to
 * AuthManager.Authenticate, but only when both AuthManager and ClientOnlySaver are initialized;
 * otherwise the click does nothing. From Start until OnDestroy the dialog listens to
 * AuthManager.AuthenticationCompleted. On that event it hides every view except
 * SelectTableActivity and then closes itself. Repaint must run before Confirm, or the token passed
 * on is null.
 */
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Authentication
{
    class AccountChangeConfirmDialog : BaseUIView
    {
        public const string TitleLocKey = "CHANGE_ACCOUNT_DIALOG_TITLE";

        [SerializeField]
        private Button _cancelButton;

        [SerializeField]
        private Button _confirmButton;

        [SerializeField]
        private Text _nicknameLabel;

        /// <summary>
        /// Kept from Repaint until the confirm click; each Repaint overwrites it.
        /// </summary>
        private string _accessToken;

        void Start()
        {
            SubscribeOnUIEvents();
            // The completion handler is attached through a callback on the AuthManager instance.
            // OnDestroy detaches it only if AuthManager is still initialized.
            InstanceBase<AuthManager>.Execute(instance =>
            {
                instance.AuthenticationCompleted += OnAuthCompleted;
            });
        }

        private void OnDestroy()
        {
            UnsubscribeFromUIEvents();
            // The guard keeps destruction from touching an AuthManager that is not initialized.
            if (InstanceBase<AuthManager>.IsInitialized)
            {
                InstanceBase<AuthManager>.Instance.AuthenticationCompleted -= OnAuthCompleted;
            }
        }

        public override IEnumerator Show()
        {
            this.ExpandParent();
            return base.Show();
        }

        public void Repaint(string accessToken)
        {
            _accessToken = accessToken;
            // The label shows the current player's name, not a name derived from the token.
            _nicknameLabel.text = PlayerDataStorage.PlayerName;
        }

        private void SubscribeOnUIEvents()
        {
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
            _confirmButton.onClick.AddListener(OnConfirmButtonClick);
        }

        private void UnsubscribeFromUIEvents()
        {
            _cancelButton.onClick.RemoveListener(OnCancelButtonClick);
            _confirmButton.onClick.RemoveListener(OnConfirmButtonClick);
        }

        private void OnConfirmButtonClick()
        {
            if (InstanceBase<AuthManager>.IsInitialized &&
                InstanceBase<ClientOnlySaver>.IsInitialized)
            {
                InstanceBase<AuthManager>.Instance.Authenticate(_accessToken);
            }
        }

        private void OnCancelButtonClick()
        {
            Close();
        }

        /// <summary>
        /// Runs for any authentication that completes while this dialog exists, not only one
        /// started by the confirm button.
        /// </summary>
        private void OnAuthCompleted()
        {
            // The other views are hidden first, then this dialog closes.
            HideAllViews();
            Close();
        }

        private void HideAllViews()
        {
            IEnumerable<UIView> views = NavigationController.Instance.GetViews();
            foreach (UIView view in views)
            {
                if (view is SelectTableActivity)
                {
                    continue; // это окно должно присутствовать всегда, поэтому не нужно его скрывать
                }
                NavigationController.Instance.Hide(view.MapName);
            }
        }
    }
}
