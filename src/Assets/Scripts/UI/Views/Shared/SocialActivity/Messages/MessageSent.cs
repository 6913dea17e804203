/*
 * Bubble for an outgoing message, showing one of three status icons: read, sent or failed. While
 * enabled, it listens for send results matched by message id and read marks matched by chat id.
 * Tapping the error button opens MessageSendFailDialog.
 */
using System;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	internal class MessageSent : Message
	{
		private const string SendFailPopupTitleLocalizationKey = "MESSAGES_SEND_FAIL_POPUP_TITLE";

		[SerializeField]
		private GameObject _readObj;

		[SerializeField]
		private GameObject _failObj;

		[SerializeField]
		private GameObject _sentObj;

		[SerializeField]
		private Text _errorLabel;

		[SerializeField]
		private Button _errorButton;

		[SerializeField]
		private RectTransform _errorLabelRectTransform;

		private string _messageId;

		private string _chatId;

		public void Repaint(ChatMessage message, string interlocutorId, string chatId)
		{
			_messageId = message.Id;
			_chatId = chatId;
			Repaint(message, chatId);
			// A received status counts as read, and a sended status counts as sent. Any other
			// status leaves both false, so the fail icon shows.
			bool isRead = message.MessageStatus == ChatMessage.Status.received;
			bool isSent = message.MessageStatus == ChatMessage.Status.sended;
			RepaintMessageStatus(isRead, isSent);
		}

		public override float GetHeightOfStaticObjects()
		{
			return base.GetHeightOfStaticObjects();
		}

		/// <summary>
		/// Subscriptions last only while the bubble is enabled; OnDisable removes them.
		/// </summary>
		private void OnEnable()
		{
			SocialModel.Instance.AddCallback("SendMessage", SendMessageCallback);
			SocialModel.Instance.AddCallback("EvtMarkReadMessage", MessageReadCallback);
		}

		private void Start()
		{
			ClearEvents();
			_errorButton.onClick.AddListener(OnSendErrorClick);
		}

		private void OnDisable()
		{
			if (InstanceBase<SocialModel>.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("SendMessage", SendMessageCallback);
				SocialModel.Instance.RemoveCallback("EvtMarkReadMessage", MessageReadCallback);
			}
		}

		private void OnDestroy()
		{
			ClearEvents();
		}

		private void ClearEvents()
		{
			_errorButton.onClick.RemoveListener(OnSendErrorClick);
		}

		private void MessageReadCallback(EventArgs obj)
		{
			SocialMessageReadEventArgs socialMessageReadEventArgs = (SocialMessageReadEventArgs)obj;
			// The match is by chat id only, so one read event marks every enabled sent bubble of
			// that chat as read.
			if (socialMessageReadEventArgs.ChatId == _chatId)
			{
				RepaintMessageStatus(isRead: true, isSent: false);
			}
		}

		private void SendMessageCallback(EventArgs obj)
		{
			SocialSendMessageEventArgs socialSendMessageEventArgs = (SocialSendMessageEventArgs)obj;
			// This matches on message id, so a send result updates only the bubble for that
			// message; a refused send carries no message.
			if (socialSendMessageEventArgs.ChatMessage?.Id == _messageId)
			{
				// A failed send gives isSent false and isRead false, which turns on the fail icon.
				RepaintMessageStatus(isRead: false, socialSendMessageEventArgs.IsSuccess);
			}
		}

		private void OnSendErrorClick()
		{
			// The dialog is opened with the localized title key and a configuration callback that
			// does nothing.
			ShowViewHandler.ShowContentDialog<MessageSendFailDialog>("MessageSendFailDialog", SendFailPopupTitleLocalizationKey, (contentDialog, go) => { }, true, null);
		}

		private void RepaintMessageStatus(bool isRead, bool isSent)
		{
			_readObj.SetActive(isRead);
			_sentObj.SetActive(isSent);
			// The fail icon shows only when the message is neither read nor sent. For example,
			// isRead false and isSent false show the fail icon alone.
			_failObj.SetActive(!isSent && !isRead);
		}
	}
}
