/*
 * Shows an authentication-failed message whose OK button only closes the dialog.
 * AuthenticationActivity opens it under TitleLocKey after a provider callback reports failure.
 */
using System.Collections;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Authentication
{
	class AuthenticationFailedDialog : BaseUIView
	{
		public const string TitleLocKey = "AUTHENTICATION_FAILED_DIALOG_TITLE";

		[SerializeField]
		Button _okButton;

		void Start()
		{
			// The listener is added in Start and removed in OnDestroy, so it is registered once
			// per object.
			_okButton.onClick.AddListener(OnOkButtonClick);
		}

		void OnDestroy()
		{
			_okButton.onClick.RemoveListener(OnOkButtonClick);
		}

		public override IEnumerator Show()
		{
			this.ExpandParent();
			return base.Show();
		}

		void OnOkButtonClick()
		{
			Close();
		}
	}
}
