/*
 * Shows a new-game message whose OK button quits the application instead of closing the dialog.
 * Its title key is exposed as TitleLocKey for whoever opens it.
 */
using System.Collections;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Authentication
{
	class NewGameDialog : BaseUIView
	{
		public const string TitleLocKey = "NEW_GAME_DIALOG_TITLE";

		[SerializeField]
		Button _okButton;

		void Start()
		{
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
			// Application.Quit ends the player, so dismissing this dialog always ends the session.
			Application.Quit();
		}
	}
}
