/*
 * Shows one conversation with one player. Repaint sets the header and the locked or unlocked
 * state, and it can request the first page of history. OnShow subscribes to the social model's
 * events, and OnHide unsubscribes from them. Sending disables the input until a SendMessage result
 * arrives. A reconnect starts a lazy validation that decides when the list may appear again.
 * _mustListenToChatHistory makes sure that only the history responses this view is waiting for
 * repaint the list.
 */
using System;
using AdvancedInputFieldPlugin;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.Messages
{
	public class ChatBlock : HideableView
	{
		private const float InputLineHeightEpsilon = 5f;

		[SerializeField]
		private Button _backButton;

		[SerializeField]
		private SocialFriendAvatar _avatar;

		[SerializeField]
		private MessagesList _messagesList;

		[SerializeField]
		private AdvancedInputField _inputField;

		[SerializeField]
		private GameObject _vipChatObj;

		[SerializeField]
		private RectTransform _footerDelimeter;

		[SerializeField]
		private float _inputFieldMaxHeight = 400f;

		[SerializeField]
		private int _linesCountInMinimizedInputField = 2;

		[SerializeField]
		private Button _sendButton;

		[SerializeField]
		private MessagesLockedChat _chatLockedController;

		[SerializeField]
		private GameObject _chatUnlockedContainer;

		[SerializeField]
		private GameObject _firstLoadingObj;

		[SerializeField]
		private SocialTabs _tabsController;

		[SerializeField]
		private ChatMessagesValidator _messagesValidator;

		[SerializeField]
		private GameObject _emptyBkg;

		[NonSerialized]
		private bool _wasInited;

		/// <summary>
		/// Kept in step with _chatId by Repaint and by the message callbacks; it can be null before
		/// a chat exists.
		/// </summary>
		private ChatBaseInfo _chatInfo;

		/// <summary>
		/// Empty string while no chat exists with this player. It is the key for history requests,
		/// validation and list repaints.
		/// </summary>
		private string _chatId;

		private SocialPlayerInfo _playerInfo;

		/// <summary>
		/// Set when this view requests history or reconnects. Cleared after the first successful
		/// history response, or when validation reports that the data did not change.
		/// </summary>
		private bool _mustListenToChatHistory;

		public ChatBaseInfo CurrentChatInfo
		{
			get
			{
				return _chatInfo;
			}
		}

		public SocialPlayerInfo Interlocutor
		{
			get
			{
				return _playerInfo;
			}
		}

		/// <summary>
		/// Lazily wires the buttons on first use. Chat is locked only when the player is neither a
		/// friend nor VIP: a non-friend VIP gives flag2 false, so the unlocked container shows.
		/// Callbacks pass handleMessagesList false so that they refresh the header and lock state
		/// without asking for history again.
		/// </summary>
		public void Repaint(SocialPlayerInfo playerInfo, ChatBaseInfo chatInfo, bool handleMessagesList = true)
		{
			if (!_wasInited)
			{
				Init();
			}
			_chatId = ((chatInfo != null) ? chatInfo.Id : string.Empty);
			_chatInfo = chatInfo;
			_playerInfo = playerInfo;
			_avatar.Repaint(playerInfo, false);
			bool flag = SocialModel.Instance.IsFriend(playerInfo.PlayerId);
			bool isVip = playerInfo.IsVip;
			bool flag2 = !flag && !isVip;
			_chatLockedController.gameObject.SetActive(flag2);
			_chatUnlockedContainer.SetActive(!flag2);
			if (flag2)
			{
				_chatLockedController.Repaint(playerInfo.PlayerId);
			}
			if (handleMessagesList)
			{
				// With no chat id there is nothing to fetch, so the list just stays hidden and no
				// loader is shown.
				if (!string.IsNullOrEmpty(_chatId))
				{
					_mustListenToChatHistory = true;
					MultiplayerController.Instance.GetChatHistory(_chatId, 0);
					_firstLoadingObj.SetActive(true);
				}
				// The list stays hidden until ReceiveChatHistoryCallback gets a successful
				// response for this request.
				_messagesList.Hide();
			}
			_emptyBkg.SetActive(false);
			_vipChatObj.SetActive(false);
		}

		protected override void OnShow()
		{
			SocialModel.Instance.AddCallback("SendMessage", SendMessageCallback);
			SocialModel.Instance.AddCallback("EvtMessage", ReceiveMessageCallback);
			SocialModel.Instance.AddCallback("ChatHistory", ReceiveChatHistoryCallback);
			SocialModel.Instance.AddCallback("AcceptInvite", AcceptInviteCallback);
			SocialModel.Instance.AddCallback("EvtAcceptInvite", InviteAcceptedCallback);
			SocialModel.Instance.AddCallback("RemoveFriend", RemoveFriendCallback);
			SocialModel.Instance.AddCallback("EvtRemoveFriend", RemovedFromFriendsCallback);
			SocialModel.Instance.AddCallback("GetSocialInfo", GetSocialInfoCallback);
			SocialModel.Instance.AddCallback("GetPlayerInfo", PlayerInfoReceivedCallback);
			// Removing before adding keeps repeated shows from attaching OnConnected twice.
			MultiplayerController.Instance.Connected -= OnConnected;
			MultiplayerController.Instance.Connected += OnConnected;
			// Any exception from the Java bridge is swallowed, so a failure here never stops the
			// view from showing.
			try
			{
				AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.jeroenvanpienbroek.nativekeyboard.NativeKeyboard");
				AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("instance");
				if (androidJavaObject != null)
				{
					AndroidJavaObject androidJavaObject2 = androidJavaObject.Get<AndroidJavaObject>("state");
					int num = androidJavaObject2.Call<int>("ordinal", new object[0]);
					// Reopens the touch keyboard only when the plugin's state ordinal equals 3.
					if (num == 3)
					{
						TouchScreenKeyboard.Open(string.Empty);
					}
				}
			}
			catch
			{
			}
		}

		protected override void OnHide()
		{
			// Each singleton is checked before use, because it may already be gone when hiding
			// happens during teardown.
			if (InstanceBase<SocialModel>.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("SendMessage", SendMessageCallback);
				SocialModel.Instance.RemoveCallback("EvtMessage", ReceiveMessageCallback);
				SocialModel.Instance.RemoveCallback("ChatHistory", ReceiveChatHistoryCallback);
				SocialModel.Instance.RemoveCallback("AcceptInvite", AcceptInviteCallback);
				SocialModel.Instance.RemoveCallback("EvtAcceptInvite", InviteAcceptedCallback);
				SocialModel.Instance.RemoveCallback("RemoveFriend", RemoveFriendCallback);
				SocialModel.Instance.RemoveCallback("EvtRemoveFriend", RemovedFromFriendsCallback);
				SocialModel.Instance.RemoveCallback("GetSocialInfo", GetSocialInfoCallback);
				SocialModel.Instance.RemoveCallback("GetPlayerInfo", PlayerInfoReceivedCallback);
				if (_chatId != string.Empty)
				{
					// Trims the model's cached history for this chat down to its first page.
					SocialModel.Instance.ClearChatHistoryExceptFirstPage(_chatId);
				}
			}
			if (InstanceBase<MultiplayerController>.IsInitialized)
			{
				MultiplayerController.Instance.Connected -= OnConnected;
			}
			_messagesList.Hide();
			_inputField.Text = string.Empty;
		}

		private void Init()
		{
			// Removing the listeners first means that a second Init cannot register the handlers
			// twice.
			ClearEvents();
			_backButton.onClick.AddListener(OnBackButtonClick);
			_sendButton.onClick.AddListener(OnSendButtonClick);
			_wasInited = true;
		}

		private void OnDestroy()
		{
			ClearEvents();
		}

		private void ClearEvents()
		{
			_backButton.onClick.RemoveListener(OnBackButtonClick);
			_sendButton.onClick.RemoveListener(OnSendButtonClick);
		}

		/// <summary>
		/// A reconnect restores input that a pending send may have disabled. The list is then
		/// hidden behind the loader until validation finishes.
		/// </summary>
		private void OnConnected(object sender, EventArgs e)
		{
			_sendButton.enabled = true;
			_inputField.interactable = true;
			_messagesValidator.LazyValidate(_chatId, OnValidationCompleted);
			_mustListenToChatHistory = true;
			_firstLoadingObj.SetActive(true);
			_messagesList.Hide();
		}

		private void OnValidationCompleted(bool success, bool wasDataChanged)
		{
			if (success)
			{
				_messagesList.Show();
				_firstLoadingObj.SetActive(false);
			}
			// When the data changed, the flag stays set, so the next successful history response
			// repaints the list.
			if (!wasDataChanged)
			{
				_mustListenToChatHistory = false;
			}
		}

		/// <summary>
		/// The request sent from GetSocialInfoCallback for non-friends ends here. Results for other
		/// players are ignored.
		/// </summary>
		private void PlayerInfoReceivedCallback(EventArgs obj)
		{
			SocialGetPlayerInfoEventArgs socialGetPlayerInfoEventArgs = (SocialGetPlayerInfoEventArgs)obj;
			if (socialGetPlayerInfoEventArgs.PlayerId == _playerInfo.PlayerId)
			{
				_playerInfo = socialGetPlayerInfoEventArgs.PlayerInfo;
				Repaint(_playerInfo, _chatInfo, handleMessagesList: false);
			}
		}

		private void GetSocialInfoCallback(EventArgs obj)
		{
			SocialFullInfoEventArgs socialFullInfoEventArgs = (SocialFullInfoEventArgs)obj;
			if (socialFullInfoEventArgs.IsSuccess)
			{
				// For a friend, the model already holds the data, so the header is rebuilt from
				// it. Otherwise fresh player info is requested, and the answer arrives in
				// PlayerInfoReceivedCallback.
				if (SocialModel.Instance.IsFriend(_playerInfo.PlayerId))
				{
					_playerInfo = SocialModel.Instance.GetFriendDataById(_playerInfo.PlayerId);
					ChatBaseInfo chatInfoById = SocialModel.Instance.GetChatInfoById(_chatId);
					Repaint(_playerInfo, chatInfoById, handleMessagesList: false);
				}
				else
				{
					MultiplayerController.Instance.GetPlayerInfo(_playerInfo.PlayerId);
				}
			}
		}

		private void ReceiveChatHistoryCallback(EventArgs obj)
		{
			// History events arriving while no request is pending are ignored, so they cannot
			// overwrite the list.
			if (_mustListenToChatHistory)
			{
				SocialChatHistoryEventArgs socialChatHistoryEventArgs = (SocialChatHistoryEventArgs)obj;
				if (socialChatHistoryEventArgs.IsSuccess)
				{
					_messagesList.Show();
					_messagesList.Repaint(_chatId);
					_mustListenToChatHistory = false;
					_firstLoadingObj.SetActive(false);
				}
			}
		}

		private void OnSendButtonClick()
		{
			// Text made only of whitespace trims to empty, so it is not sent and the field is
			// cleared. For example, "   " becomes "".
			string text = _inputField.Text.Trim();
			if (text != string.Empty)
			{
				// The button and the field stay disabled until SendMessageCallback or OnConnected
				// enables them again.
				_sendButton.enabled = false;
				_inputField.interactable = false;
				MultiplayerController.Instance.SendMessage(_playerInfo.PlayerId, _chatId, text);
			}
			else
			{
				_inputField.Text = string.Empty;
			}
		}

		private void OnBackButtonClick()
		{
			// Hiding triggers OnHide's unsubscription before the tabs switch back to the chat
			// list.
			Hide();
			_tabsController.SwitchTo(SocialTabs.Type.Chats);
		}

		private void ReceiveMessageCallback(EventArgs obj)
		{
			SocialReceiveMessageEventArgs socialReceiveMessageEventArgs = (SocialReceiveMessageEventArgs)obj;
			if (socialReceiveMessageEventArgs.PlayerId == _playerInfo.PlayerId)
			{
				// UpdateChatInfo then replaces both values with the chat that the model maps to
				// this player, so the final id comes from that lookup.
				_chatId = socialReceiveMessageEventArgs.ChatId;
				_chatInfo = SocialModel.Instance.GetChatInfoById(socialReceiveMessageEventArgs.ChatId);
				UpdateChatInfo();
				_messagesList.Show();
				_messagesList.Repaint(_chatId);
			}
		}

		private void SendMessageCallback(EventArgs obj)
		{
			SocialSendMessageEventArgs socialSendMessageEventArgs = (SocialSendMessageEventArgs)obj;
			if (socialSendMessageEventArgs.IsSuccess && socialSendMessageEventArgs.PlayerId == _playerInfo.PlayerId)
			{
				_chatId = socialSendMessageEventArgs.ChatId;
				_chatInfo = SocialModel.Instance.GetChatInfoById(socialSendMessageEventArgs.ChatId);
				UpdateChatInfo();
				_messagesList.Show();
				_messagesList.Repaint(_chatId);
				_inputField.Text = string.Empty;
			}
			// Input is enabled again on every send result, whether it failed, succeeded or
			// belonged to another player.
			_sendButton.enabled = true;
			_inputField.interactable = true;
		}

		private void RemovedFromFriendsCallback(EventArgs obj)
		{
			SocialPlayerInfoEventArgs socialPlayerInfoEventArgs = (SocialPlayerInfoEventArgs)obj;
			if (socialPlayerInfoEventArgs.PlayerInfo.PlayerId == _playerInfo.PlayerId)
			{
				Repaint(_playerInfo, _chatInfo, handleMessagesList: false);
			}
		}

		private void AcceptInviteCallback(EventArgs obj)
		{
			SocialCallbackEventArgs socialCallbackEventArgs = (SocialCallbackEventArgs)obj;
			if (socialCallbackEventArgs.IsSuccess && socialCallbackEventArgs.PlayerId == _playerInfo.PlayerId)
			{
				Repaint(_playerInfo, _chatInfo, handleMessagesList: false);
			}
		}

		private void RemoveFriendCallback(EventArgs obj)
		{
			SocialCallbackEventArgs socialCallbackEventArgs = (SocialCallbackEventArgs)obj;
			if (socialCallbackEventArgs.IsSuccess && socialCallbackEventArgs.PlayerId == _playerInfo.PlayerId)
			{
				Repaint(_playerInfo, _chatInfo, handleMessagesList: false);
			}
		}

		private void InviteAcceptedCallback(EventArgs obj)
		{
			SocialPlayerInfoEventArgs socialPlayerInfoEventArgs = (SocialPlayerInfoEventArgs)obj;
			if (socialPlayerInfoEventArgs.PlayerInfo.PlayerId == _playerInfo.PlayerId)
			{
				Repaint(_playerInfo, _chatInfo, handleMessagesList: false);
			}
		}

		/// <summary>
		/// This needs the model to hold a chat for _playerInfo; _chatInfo.Id is read without a null
		/// check.
		/// </summary>
		private void UpdateChatInfo()
		{
			ChatBaseInfo chatInfoByPlayerId = SocialModel.Instance.GetChatInfoByPlayerId(_playerInfo.PlayerId);
			_chatInfo = chatInfoByPlayerId;
			_chatId = _chatInfo.Id;
		}
	}
}
