/*
 * Tells the player that no account was found. Its OK button, wired in Start and unwired in
 * OnDestroy, only closes the dialog, and Show calls ExpandParent before the base show.
 */
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Authentication
{
    class AccountNotFoundDialog : BaseUIView
    {
        /// <summary>
        /// Nothing inside this class reads it.
        /// </summary>
        public const string TitleLocKey = "ACCOUNT_NOT_FOUND_DIALOG_TITLE";

        [SerializeField]
        private Button _okButton;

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

        private void OnOkButtonClick()
        {
            Close();
        }
    }
}
