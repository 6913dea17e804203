/*
 * Fills one account card of the account selection dialog and handles its two buttons. Repaint must
 * run before either button is used, because it stores the access token and the close action that
 * the click handlers rely on. Enter either authenticates with the stored token straight away or
 * first asks for confirmation, depending on whether an external provider is already bound. Stay
 * either hides every navigation view except SelectTableActivity or closes the owning dialog.
 */
using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Scripts.Authentication;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Lobby.Header;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Services.Ladder;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Authentication
{
	class AccountSelectionView : MonoBehaviour
	{
		private const string AvatarResolution = "256x256";
		private const string IDPrefixLocKey = "ACCOUNT_SELECTION_ID";
		private const string GamesPostfixLocKey = "ACCOUNT_SELECTION_GAMES_TEXT";

		[SerializeField]
		Text _nameLabel;
		[SerializeField]
		Text _idLabel;
		[SerializeField]
		Text _gamesCountLabel;
		[SerializeField]
		Text _chipsCountLabel;
		[SerializeField]
		AvatarView _avatarView;
		[SerializeField]
		Button _enterButton;
		[SerializeField]
		Button _stayButton;
		[SerializeField]
		Image _leagueImage;

		/// <summary>
		/// Both are set by Repaint. The close action is cleared after its first use in
		/// OnStayButtonClick, so it runs at most once per Repaint.
		/// </summary>
		Action _closeDialogAction;
		string _accessToken;

		void Start()
		{
			SubscribeOnUIEvents();
		}

		void OnDestroy()
		{
			UnsubscribeFromUIEvents();
		}

		public void Repaint(
			SwitchAccountInfo accountInfo,
			Action closeDialogAction)
		{
			_closeDialogAction = closeDialogAction;
			_accessToken = accountInfo.AccessToken;

			_nameLabel.text = accountInfo.Name;
			// With a translated prefix such as "ID" and RefCode 4821, the label reads "ID 4821".
			// The games label puts the count first in the same way.
			_idLabel.text = $"{ResourcesService.Translate(IDPrefixLocKey)} {accountInfo.RefCode}";
			_gamesCountLabel.text = $"{accountInfo.GamesCount} {ResourcesService.Translate(GamesPostfixLocKey)}";
			_chipsCountLabel.text = accountInfo.ChipsCount.ToString();
			LadderManager.Instance.SetLeagueIcon(accountInfo.League, _leagueImage);
			SetupAvatar(accountInfo.PlayerId, accountInfo.Avatars);
		}

		/// <summary>
		/// The avatar is cleared before the new load starts, so the previous account's picture is
		/// not shown while the new one downloads. If the dictionary has no "256x256" entry,
		/// TryGetValue leaves avatarUrl null, and that null is passed to GetAvatarURL.
		/// </summary>
		private void SetupAvatar(string playerId, Dictionary<string, string> avatarsDict)
		{
			var abused = AbusedManager.Instance.GetAbused(playerId);

			_avatarView.SetAvatar(null);

			avatarsDict.TryGetValue(AvatarResolution, out string avatarUrl);

			_avatarView.LoadAvatar(abused.GetAvatarURL(avatarUrl));
		}

		/// <summary>
		/// Each button is checked through Unity's object truthiness, so a card with no button
		/// assigned in the inspector still subscribes the button it does have.
		/// </summary>
		private void SubscribeOnUIEvents()
		{
			if (_enterButton)
			{
				_enterButton.onClick.AddListener(OnEnterButtonClick);
			}

			if (_stayButton)
			{
				_stayButton.onClick.AddListener(OnStayButtonClick);
			}
		}

		private void UnsubscribeFromUIEvents()
		{
			if (_enterButton)
			{
				_enterButton.onClick.RemoveListener(OnEnterButtonClick);
			}

			if (_stayButton)
			{
				_stayButton.onClick.RemoveListener(OnStayButtonClick);
			}
		}

		/// <summary>
		/// Nothing happens unless AuthManager is initialized. With a bound external provider,
		/// authentication uses the stored token directly, but only if MultiplayerController is
		/// initialized. Without one, the token is handed to AccountChangeConfirmDialog instead.
		/// </summary>
		void OnEnterButtonClick()
		{
			if (AuthManager.IsInitialized)
			{
				if (AuthManager.Instance.IsAnyExternalProviderBinded())
				{
					if (MultiplayerController.IsInitialized)
					{
						AuthManager.Instance.Authenticate(_accessToken);
					}
				}
				else
				{
					Action<ContentDialog, GameObject> repaintAction =
						(contentDialog, go) => go.GetComponent<AccountChangeConfirmDialog>().Repaint(_accessToken);
					ShowViewHandler.ShowContentDialog<AccountChangeConfirmDialog>(
						nameof(AccountChangeConfirmDialog),
						"CHANGE_ACCOUNT_DIALOG_TITLE",
						repaintAction);
				}
			}
		}

		/// <summary>
		/// When an AuthenticationActivity is among the navigation views, staying on the account
		/// hides the whole stack rather than just this dialog. Otherwise the owning dialog's close
		/// action is invoked.
		/// </summary>
		void OnStayButtonClick()
		{
			var authenticationActivityExist = false;
			var views = NavigationController.Instance.GetViews();
			foreach (var view in views)
			{
				if (view is AuthenticationActivity)
				{
					authenticationActivityExist = true;
					break;
				}
			}
			if (authenticationActivityExist)
			{
				HideAllViews();
			}
			else if (_closeDialogAction != null)
			{
				_closeDialogAction();
				_closeDialogAction = null;
			}
		}

		/// <summary>
		/// SelectTableActivity is skipped so that it stays visible after every other view is
		/// hidden.
		/// </summary>
		void HideAllViews()
		{
			var views = NavigationController.Instance.GetViews();
			foreach (var view in views)
			{
				if (view is SelectTableActivity)
				{
					continue;
				}

				NavigationController.Instance.Hide(view.MapName);
			}
		}
	}
}
