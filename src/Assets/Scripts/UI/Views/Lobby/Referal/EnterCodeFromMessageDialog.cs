/*
 * Dialog where the player types a referral code and sends it to the server together with the state
 * of the "yes" add-friend toggle. Show resets the controls and re-subscribes to the "ReferralCode"
 * server callback and the Connected event. LoadData fills the slave chip reward label from the
 * "Referral" server config. A click on the send button locks the controls until the server answers
 * or the connection comes back. A successful reply redraws the first SocialActivity view found,
 * and a failure shows a translated error dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.Extensions;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Lobby.Messages;
using Assets.Scripts.UI.Views.Shared;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Referal
{
	internal class EnterCodeFromMessageDialog : BaseUIView
	{
		[SerializeField] private Button _sendCodeButton;
		[SerializeField] private InputField _inputField;
		[SerializeField] private Text _errorLabel;
		[SerializeField] private TextMeshProUGUI _slaveRewardLabel;
		[SerializeField] private Toggle _addFriendToggleYes;
		[SerializeField] private Toggle _addFriendToggleNo;

		private int _maxRewards = 1;

		public override IEnumerator Show()
		{
			this.ExpandParent();
			// The close handler is installed only when no Closed action exists yet, so an action
			// set from outside is not replaced.
			if (Closed == null)
			{
				SetClosedAction(OnClose);
			}

			// Unsubscribing first keeps a single registration when the dialog is shown again
			// without having been closed.
			UnsubscribeServerEvents();
			SubscribeServerEvents();
			_inputField.interactable = true;
			_sendCodeButton.interactable = true;
			_errorLabel.gameObject.SetActive(false);
			return base.Show();
		}

		protected override IEnumerator LoadData()
		{
			Dictionary<string, JArray> serverConfigs = InstanceBase<ConfigManager>.Instance.ServerConfigs;
			if (serverConfigs.ContainsKey("Referral"))
			{
				// Only the first element of the "Referral" array is read. The maxRewards and
				// rewards.slave.chips entries are optional, and a missing token leaves the default
				// value and the label untouched.
				JToken interViewData = serverConfigs["Referral"][0];
				JToken maxRewardsToken = interViewData["maxRewards"];
				if (maxRewardsToken != null)
				{
					_maxRewards = maxRewardsToken.ToInt();
				}

				JToken rewardsToken = interViewData["rewards"];
				if (rewardsToken != null)
				{
					JToken slaveChipsToken = rewardsToken.TryGetByPath("slave", "chips");
					if (slaveChipsToken != null)
					{
						long slaveRewardValue = slaveChipsToken.ToLong();
						// Prefixes sprite 0 of the label's sprite asset, so a value of 500 becomes
						// "<sprite=0>500".
						_slaveRewardLabel.SetText($"<sprite=0>{slaveRewardValue.ToString()}");
					}
				}
			}

			return base.LoadData();
		}

		private void Start()
		{
			// UI listeners live from Start to OnDestroy, while the server subscriptions follow
			// Show and close.
			UnsubscribeUIEvents();
			SubscribeUIEvents();
		}

		private void OnDestroy()
		{
			UnsubscribeUIEvents();
		}

		private void OnClose(UIView uiView)
		{
			UnsubscribeServerEvents();
		}

		private void SubscribeUIEvents()
		{
			_sendCodeButton.onClick.AddListener(OnSendCodeButtonClick);
		}

		private void UnsubscribeUIEvents()
		{
			_sendCodeButton.onClick.RemoveListener(OnSendCodeButtonClick);
		}

		private void SubscribeServerEvents()
		{
			if (InstanceBase<MultiplayerModel>.IsInitialized)
			{
				InstanceBase<MultiplayerModel>.Instance.AddCallback("ReferralCode", OnReferalCodeSendComplete);

				InstanceBase<MultiplayerController>.Instance.Connected += OnConnected;
			}
		}

		private void UnsubscribeServerEvents()
		{
			if (InstanceBase<MultiplayerModel>.IsInitialized)
			{
				InstanceBase<MultiplayerModel>.Instance.RemoveCallback("ReferralCode", OnReferalCodeSendComplete);

				InstanceBase<MultiplayerController>.Instance.Connected -= OnConnected;
			}
		}

		private void OnSendCodeButtonClick()
		{
			// The controls stay locked until OnReferalCodeSendComplete or OnConnected enables them
			// again.
			_sendCodeButton.interactable = false;
			_inputField.interactable = false;
			if (InstanceBase<MultiplayerController>.IsInitialized)
			{
				InstanceBase<MultiplayerController>.Instance.SendReferalCode(_inputField.text, _addFriendToggleYes.isOn);
			}
		}

		private void OnConnected(object sender, EventArgs e)
		{
			_inputField.interactable = true;
			_sendCodeButton.interactable = true;
		}

		private void OnReferalCodeSendComplete(EventArgs eventArgs)
		{
			// The callback is expected to deliver CompleteEventArgs; any other type makes this
			// cast throw InvalidCastException.
			CompleteEventArgs completeEvent = (CompleteEventArgs) eventArgs;
			_sendCodeButton.interactable = true;
			_inputField.interactable = true;
			if (!NavigationController.IsInitialized)
			{
				return;
			}

			NavigationController navigationController = NavigationController.Instance;
			if (completeEvent.IsSuccess)
			{
				IEnumerable<UIView> views = navigationController.GetViews();
				// Only the first SocialActivity among the navigator's views is redrawn.
				foreach (UIView uiView in views)
				{
					SocialActivity viewWithRedrawMethod = uiView as SocialActivity;
					if (viewWithRedrawMethod != null)
					{
						viewWithRedrawMethod.RedrawAfterDataValidation();
						break;
					}
				}
			}
			else if (!string.IsNullOrEmpty(completeEvent.ErrorShortMessage))
			{
				// The server's short reason picks a localization key, so "X" gives
				// "REFERRAL_ADD_ERROR_REASON_X". If Translate returns the key unchanged, that
				// counts as having no translation.
				string errorMessageKey = $"REFERRAL_ADD_ERROR_REASON_{completeEvent.ErrorShortMessage}";
				string errorMessage = ResourcesService.Translate(errorMessageKey);
				if (errorMessage == errorMessageKey)
				{
					return; //не локализованное сообщение, нет смысла его выводить
				}

				ShowViewHandler.ShowContentDialog<CommonMessageView>("AddReferralErrorDialog", "REFERRAL_ADD_ERROR_TITLE",
					(dialog, body) =>
					{
						body.GetComponent<CommonMessageView>().BeginSetData().Add("Text", errorMessage).Add("ShowSpinner", false)
							.Release();
					});
			}
		}
	}
}
