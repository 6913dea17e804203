/*
 * Shows the outcome of linking an account to a sign-in provider. Repaint shows only the icon
 * paired with the given provider and switches between the bound and unbound panels. Pressing OK
 * scans the navigator's current views. If an AuthenticationActivity is among them, every view
 * except SelectTableActivity is hidden; otherwise only this dialog closes. The OK listener is
 * added in Start and removed in OnDestroy, so the button must be assigned in the inspector.
 */
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Authentication
{
    class AccountBindResultDialog : BaseUIView
    {
        /// <summary>
        /// Public key constant; nothing inside this class reads it.
        /// </summary>
        public const string TitleLocKey = "ACCOUNT_BIND_RESULT_DIALOG_TITLE";

        [SerializeField]
        private Button _okButton;

        [SerializeField]
        private GameObject _bindedObj;

        [SerializeField]
        private GameObject _unbindedObj;
        [SerializeField]
        private List<IconProviderPair> _providerIconsList;

        void Start()
        {
            _okButton.onClick.AddListener(OnOkButtonClick);
        }

        private void OnDestroy()
        {
            _okButton.onClick.RemoveListener(OnOkButtonClick);
        }

        public override IEnumerator Show()
        {
            this.ExpandParent();
            return base.Show();
        }

        public void Repaint(AuthProvider authProvider, bool wasBinded)
        {
            Debug.Log("AccountBindResultDialog::Repaint()   authProvider == " + authProvider);
            foreach (IconProviderPair iconProviderPair in _providerIconsList)
            {
                // Every icon's visibility is set on each call, so icons turned on by an earlier
                // Repaint are switched off again.
                iconProviderPair.icon.gameObject.SetActive(iconProviderPair.provider == authProvider);
            }
            // Exactly one of the two panels ends up active.
            _bindedObj.SetActive(wasBinded);
            _unbindedObj.SetActive(!wasBinded);
        }

        private void OnOkButtonClick()
        {
            bool authActivityPresent = false;
            IEnumerable<UIView> views = NavigationController.Instance.GetViews();
            foreach (UIView view in views)
            {
                if (view is AuthenticationActivity)
                {
                    authActivityPresent = true;
                    break;
                }
            }

            // Clearing the stack instead of closing only this dialog also removes the
            // authentication screens beneath it.
            if (authActivityPresent)
            {
                HideAllViews();
            }
            else
            {
                Close();
            }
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

        /// <summary>
        /// Serializable so Unity can store the list entries and edit them in the inspector.
        /// </summary>
        [System.Serializable]
        private class IconProviderPair
        {
            public AuthProvider provider;
            public Image icon;
        }
    }
}
