/*
 * Offers binding the device account to Google or VK and drives the sign-in flow through appear and
 * disappear timelines. A button click starts RegisterExtended, records the provider in
 * _providerWaitingForBind and locks the buttons. A successful provider callback schedules an
 * automatic close, and any of the three server replies (BindProvider, AuthError, SwitchAccount)
 * unlocks the buttons and cancels that schedule. Closing always plays the disappearance timeline
 * first. Close is called only once the director stops playing.
 */
using System;
using System.Collections;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Authentication;
using Assets.Scripts.LobbyUI.Authentication;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace Assets.Scripts.LobbyUI.Authentication
{
	class AuthenticationActivity : BaseUIView
	{
		/// <summary>
		/// Seconds to wait for a server reply after a successful provider callback before the
		/// activity closes by itself.
		/// </summary>
		const float ServerAnswerWaitingTime = 3f;

		[SerializeField]
		Button _continueButton;
		[SerializeField]
		Button _vkButton;
		[SerializeField]
		Button _closeButton;

		[SerializeField]
		TimelineAsset _appearanceTimelineAsset;
		[SerializeField]
		TimelineAsset _disappearanceTimelineAsset;
		[SerializeField]
		PlayableDirector _playableDirector;
		[SerializeField]
		PlayableDirectorStateListener _playableDirectorStateListener;

		[SerializeField]
		GameObject _loadingObj;

		bool _areWaitingForClosingAnimation;
		AuthProvider _providerWaitingForBind;

		/// <summary>
		/// float.MaxValue means no close is scheduled. Update compares Time.time against this value
		/// every frame.
		/// </summary>
		float _timeToCloseActivity = float.MaxValue;

		void Start()
		{
			SubscribeOnUIEvents();
		}

		/// <summary>
		/// Example: a success callback at Time.time 10.0 sets the close time to 13.0. If no server
		/// reply resets it first, the first frame at or after 13.0 starts the close animation, and
		/// the reset to MaxValue keeps it from restarting on later frames.
		/// </summary>
		protected override void Update()
		{
			if (ViewState == State.Shown && Time.time >= _timeToCloseActivity)
			{
				StartCloseAnimation();
				SetCloseTime(float.MaxValue);
			}
		}

		void OnDestroy()
		{
			UnsubscribeFromUIEvents();
		}

		/// <summary>
		/// Each Show resets the bind state and the buttons, replays the appearance timeline and
		/// re-registers the server callbacks. The Closed action is installed only once, so OnClose
		/// unsubscribes on every close without being stacked.
		/// </summary>
		public override IEnumerator Show()
		{
			if (Closed == null)
			{
				SetClosedAction(OnClose);
			}

			_loadingObj.SetActive(false);
			_providerWaitingForBind = AuthProvider.None;
			_closeButton.gameObject.SetActive(false);
			SetButtonsInteractability(true);
			_playableDirector.playableAsset = _appearanceTimelineAsset;
			_playableDirector.Play();
			UnsubscribeFromServerEvents();
			SubscribeOnServerEvents();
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

		void SubscribeOnUIEvents()
		{
			_continueButton.onClick.AddListener(OnContinueButtonClick);
			_vkButton.onClick.AddListener(OnVkButtonClick);
			_closeButton.onClick.AddListener(OnCloseButtonClick);
			_playableDirectorStateListener.StateChanged += OnPlayableDirectorStateChanged;
		}

		void UnsubscribeFromUIEvents()
		{
			_continueButton.onClick.RemoveListener(OnContinueButtonClick);
			_vkButton.onClick.RemoveListener(OnVkButtonClick);
			_closeButton.onClick.RemoveListener(OnCloseButtonClick);
			_playableDirectorStateListener.StateChanged -= OnPlayableDirectorStateChanged;
		}

		void SubscribeOnServerEvents()
		{
			MultiplayerModel.Execute(() =>
			{
				MultiplayerModel.Instance.AddCallback(
					"BindProvider",
					OnProviderBinded, false);
				MultiplayerModel.Instance.AddCallback(
					"AuthError",
					OnAuthErrorReceived,
					false);
				MultiplayerModel.Instance.AddCallback(
					"SwitchAccount",
					OnAccountSwitched, false);
			});
			// The provider callback is subscribed alongside the server callbacks, so Hide, Remove
			// and OnClose drop it together with them.
			AuthManager.Execute(() => AuthManager.Instance.AuthProviderCallbackReceived += OnAuthProviderCallbackReceived);
		}

		void UnsubscribeFromServerEvents()
		{
			if (MultiplayerModel.IsInitialized)
			{
				MultiplayerModel.Instance.RemoveCallback(
					"BindProvider",
					OnProviderBinded);
				MultiplayerModel.Instance.RemoveCallback(
					"AuthError",
					OnAuthErrorReceived);
				MultiplayerModel.Instance.RemoveCallback(
					"SwitchAccount",
					OnAccountSwitched);
			}
			if (AuthManager.IsInitialized)
			{
				AuthManager.Instance.AuthProviderCallbackReceived -= OnAuthProviderCallbackReceived;
			}
		}

		/// <summary>
		/// Any state other than Playing ends the wait, whether the timeline finished or was
		/// stopped. This is what turns the disappearance timeline into a real Close.
		/// </summary>
		void OnPlayableDirectorStateChanged(PlayState state)
		{
			if (_areWaitingForClosingAnimation && state != PlayState.Playing)
			{
				_areWaitingForClosingAnimation = false;
				Close();
			}
		}

		void OnVkButtonClick()
		{
			if (AuthManager.IsCompleteItilialize)
			{
				AuthManager.Instance.RegisterExtended(AuthProvider.VK);
				_providerWaitingForBind = AuthProvider.VK;
				SetButtonsInteractability(false);
			}
		}

		void OnCloseButtonClick()
		{
			StartCloseAnimation();
		}

		void OnContinueButtonClick()
		{
			// The stored flag defaults to "False" when it is absent. When it is true, Continue
			// closes the activity instead of starting a Google bind. bool.Parse throws on any
			// stored text other than true or false.
			var isGMMissed = bool.Parse(ClientOnlySaver.Instance.SmartHashtable.GetString("isGooglePlayMissed", "False"));
			if (isGMMissed)
			{
				StartCloseAnimation();
				return;
			}

			if (AuthManager.IsCompleteItilialize)
			{
				AuthManager.Instance.RegisterExtended(AuthProvider.Google);
				_providerWaitingForBind = AuthProvider.Google;
				SetButtonsInteractability(false);
			}
		}

		void OnClose(UIView uiView)
		{
			UnsubscribeFromServerEvents();
		}

		/// <summary>
		/// A failed provider step does not schedule a close. Instead it unlocks the buttons,
		/// reveals the close button and shows AuthenticationFailedDialog.
		/// </summary>
		void OnAuthProviderCallbackReceived(AuthProvider provider, bool success)
		{
			if (success)
			{
				SetCloseTime(Time.time + ServerAnswerWaitingTime);
			}
			else
			{
				_closeButton.gameObject.SetActive(true);
				SetButtonsInteractability(true);
				ShowViewHandler.ShowContentDialog<AuthenticationFailedDialog>(nameof(AuthenticationFailedDialog), AuthenticationFailedDialog.TitleLocKey, null);
			}
		}

		void OnProviderBinded(EventArgs obj)
		{
			var eventArgs = (BindProviderEventArgs)obj;

			SetButtonsInteractability(true);
			SetCloseTime(float.MaxValue);

			// The result dialog appears only if the server reports the awaited provider as bound
			// (true). Otherwise the buttons are just unlocked and _providerWaitingForBind keeps
			// its value.
			if (_providerWaitingForBind != AuthProvider.None &&
				eventArgs.AuthProvidersInfo.ProviderStatuses.ContainsKey(_providerWaitingForBind) &&
				eventArgs.AuthProvidersInfo.ProviderStatuses[_providerWaitingForBind])
			{
				Action<ContentDialog, GameObject> repaintAction = (contentDialog, go) =>
				{
					// The provider field is read and reset inside the repaint callback, not when
					// the callback is created, so it must still hold the awaited provider when the
					// dialog paints.
					go.GetComponent<AccountBindResultDialog>().Repaint(_providerWaitingForBind, true);
					_providerWaitingForBind = AuthProvider.None;
				};
				ShowViewHandler.ShowContentDialog<AccountBindResultDialog>(
					nameof(AccountBindResultDialog),
					"ACCOUNT_BIND_RESULT_DIALOG_TITLE",
					repaintAction);
			}
		}

		/// <summary>
		/// Every error, including the ignored kinds, unlocks the buttons, cancels the scheduled
		/// close and shows the close button. Only NotFound opens a dialog.
		/// </summary>
		void OnAuthErrorReceived(System.EventArgs obj)
		{
			var eventArgs = (AuthErrorEventArgs)obj;

			SetButtonsInteractability(true);
			SetCloseTime(float.MaxValue);
			_closeButton.gameObject.SetActive(true);
			Debug.Log("AuthError: " + eventArgs.Error);
			switch (eventArgs.Error)
			{
				case AuthError.AlreadyAuthorized:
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

		void OnAccountSwitched(System.EventArgs obj)
		{
			var args = (SwitchAccountEventArgs)obj;

			SetButtonsInteractability(true);
			SetCloseTime(float.MaxValue);

			// The selection dialog opens only for exactly AccountSelectionDialog.AccountsCount
			// entries. Any other count is logged and no dialog is shown.
			if (args.Accounts.Count == AccountSelectionDialog.AccountsCount)
			{
				Action<ContentDialog, GameObject> repaintAction =
					(contentDialog, go) => go.GetComponent<AccountSelectionDialog>().Repaint(args.Accounts);
				ShowViewHandler.ShowContentDialog<AccountSelectionDialog>(
					nameof(AccountSelectionDialog),
					AccountSelectionDialog.TitleLocKey,
					repaintAction);
			}
			else
			{
				FullLogs.LogError("AuthenticationActiviy_error", "OnAccountSwitched callback contains not enough accounts data");
			}
		}

		/// <summary>
		/// The loading indicator is shown exactly while the provider buttons are locked. The close
		/// button is not affected.
		/// </summary>
		void SetButtonsInteractability(bool isInteractable)
		{
			_vkButton.interactable = isInteractable;
			_continueButton.interactable = isInteractable;
			_loadingObj.SetActive(!isInteractable);
		}

		void SetCloseTime(float value)
		{
			_timeToCloseActivity = value;
		}

		/// <summary>
		/// The flag is set after Play, and OnPlayableDirectorStateChanged uses it to close once
		/// this timeline stops.
		/// </summary>
		void StartCloseAnimation()
		{
			_playableDirector.playableAsset = _disappearanceTimelineAsset;
			_playableDirector.Play();
			_areWaitingForClosingAnimation = true;
		}
	}
}
