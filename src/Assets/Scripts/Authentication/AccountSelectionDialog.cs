/*
 * Presents a choice between the currently signed-in account and a second account, and reacts to
 * server authentication errors while it is visible. The owner calls Repaint with one or two
 * SwitchAccountInfo entries, and each entry is handed to an AccountSelectionView together with
 * this dialog's Close as its close action. The AuthError callback is registered on every Show and
 * removed on Hide, Remove and OnDestroy. The AuthenticationCompleted subscription lives from Start
 * to OnDestroy, so a completed authentication closes the dialog whenever it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using Services.Ladder;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Zentenex.Helper;

namespace Assets.Scripts.Authentication
{
	class AccountSelectionDialog : BaseUIView
	{
		public const string TitleLocKey = "ACCOUNT_SELECTION_DIALOG_TITLE";
		/// <summary>
		/// AuthenticationActivity opens this dialog only when the SwitchAccount reply holds exactly
		/// this many accounts, which matches the two-view branch of Repaint.
		/// </summary>
		public const int AccountsCount = 2;
		public const int NewGameAccountsCount = 1;

		[SerializeField]
		AccountSelectionView _currentAccountView;
		[SerializeField]
		AccountSelectionView _newAccountView;
		[SerializeField]
		Transform _createNewAccountPanel;

		/// <summary>
		/// This subscription is made once per object lifetime, not per Show. OnDestroy removes it
		/// only if AuthManager is still initialized.
		/// </summary>
		void Start()
		{
			AuthManager.Execute(instance => AuthManager.Instance.AuthenticationCompleted += OnAuthCompleted);
		}

		void OnDestroy()
		{
			if (AuthManager.IsInitialized)
			{
				AuthManager.Instance.AuthenticationCompleted -= OnAuthCompleted;
			}

			UnsubscribeFromServerEvents();
		}

		private void SubscribeOnServerEvents()
		{
			MultiplayerModel.Execute(() => MultiplayerModel.Instance.AddCallback(
				"AuthError",
				OnAuthErrorReceived,
				false));
		}

		private void UnsubscribeFromServerEvents()
		{
			if (MultiplayerModel.IsInitialized)
			{
				MultiplayerModel.Instance.RemoveCallback(
					"AuthError",
					OnAuthErrorReceived);
			}
		}

		/// <summary>
		/// Only AlreadyAuthorized and NotFound produce a visible dialog. The other known errors are
		/// ignored silently, and Unknown or any unlisted value is logged as an error.
		/// </summary>
		void OnAuthErrorReceived(System.EventArgs obj)
		{
			var eventArgs = (AuthErrorEventArgs)obj;
			Debug.Log("AccountSelectionDialog::OnAuthErrorReceived: " + eventArgs.Error);
			switch (eventArgs.Error)
			{
				case AuthError.AlreadyAuthorized:
					ShowViewHandler.ShowContentDialog<CommonMessageView>("AnotherActiveAccountDialog", "MESSAGE_WARNING_HEADER",
						(contentDialog, go) =>
						{
							// The message view is filled through its SetData dictionary:
							// translated text, with the spinner turned off.
							go.GetComponent<CommonMessageView>().SetData(new Dictionary<string, object>
							{
								{
									"Text", ResourcesService.Translate("ACCOUNT_CANNOT_LOGIN_NOW")
								},
								{
									"ShowSpinner", false
								}
							});
						});
					break;
				case AuthError.InvalidAuthData:
					break;
				case AuthError.NotFound:
					ShowViewHandler.ShowContentDialog<AccountNotFoundDialog>(nameof(AccountNotFoundDialog),
						"ACCOUNT_NOT_FOUND_DIALOG_TITLE", null);
					break;
				case AuthError.ProviderError:
					break;
				case AuthError.UnknownProvider:
					break;
				case AuthError.Unknown:
				default:
					FullLogs.LogError("AuthErrorReceived_error", "Unknown auth error type");
					break;
			}
		}

		/// <summary>
		/// The existing callback is removed before it is added again, so calling Show twice without
		/// a Hide in between does not leave two registrations of OnAuthErrorReceived.
		/// </summary>
		public override IEnumerator Show()
		{
			UnsubscribeFromServerEvents();
			SubscribeOnServerEvents();
			this.ExpandParent();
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

		/// <summary>
		/// The list length picks the layout. One entry shows the current account and the
		/// create-new-account panel. Two entries show the current and the other account side by
		/// side. Zero or three or more entries only log an error and leave the views untouched.
		/// </summary>
		public void Repaint(List<SwitchAccountInfo> accounts)
		{
			if (accounts.Count == 1)
			{
				var currentAccount = accounts.Find(a => a.IsCurrent);
				if (currentAccount != null)
				{
					_currentAccountView.Repaint(currentAccount, Close);
				}
				else
				{
					FullLogs.LogError("AccountSelectionDialog_repaint_error", "Current account data not found.");
				}
				_newAccountView.gameObject.SetActive(false);
				_createNewAccountPanel.gameObject.SetActive(true);
			}
			else if (accounts.Count == 2)
			{
				var currentAccount = accounts.Find(a => a.IsCurrent);
				if (currentAccount != null)
				{
					_currentAccountView.Repaint(currentAccount, Close);
				}
				else
				{
					FullLogs.LogError("AccountSelectionDialog_repaint_error", "Current account data not found.");
				}
				// The "new" account is the first entry whose IsCurrent is false. If both entries
				// are flagged current, the new-account view keeps its previous state and only an
				// error is logged.
				var newAccount = accounts.Find(a => !a.IsCurrent);
				if (newAccount != null)
				{
					_createNewAccountPanel.gameObject.SetActive(false);
					_newAccountView.gameObject.SetActive(true);
					_newAccountView.Repaint(newAccount, Close);
				}
				else
				{
					FullLogs.LogError("AccountSelectionDialog_repaint_error", "New account data not found.");
				}
			}
			else
			{
				FullLogs.LogError("AccountSelectionDialog_repaint_error", "Not enough accounts in input data.");
			}
		}

		/// <summary>
		/// Closing is guarded by the Shown state, so an authentication that completes while the
		/// dialog is hidden does nothing.
		/// </summary>
		void OnAuthCompleted()
		{
			if (base.ViewState == BaseUIView.State.Shown)
			{
				Close();
			}
		}

		public void OnCreateNewAccountClicked()
		{
			// Requests a new server account for this device's Guid and Idfa. The dialog stays open
			// until AuthenticationCompleted triggers OnAuthCompleted.
			MultiplayerController.Instance.NewAccount(DeviceInfo.Guid, DeviceInfo.Idfa, true);
		}
	}
}
