/*
 * Fills one chat row from the data the scroll adapter hands it and reports clicks on that row.
 * Repaint stores the row's player and click callback, so a reused row reports the player it
 * currently shows. The open button is wired in Start and unwired in OnDestroy.
 */
using System;
using System.Text;
using Assets.Multiplayer.Social;
using Zentenex.Modules.InfiniteScroll;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.ChatsTab
{
	/// <summary>
	/// One chat row: the interlocutor, the last message with its time and the unread count.
	/// Clicking the row opens the chat.
	/// </summary>
	internal class ChatsListItem : ViewHolder
	{
		[SerializeField] private SocialFriendAvatar _avatar;
		[SerializeField] private TextMeshProUGUI _lastMessageLabel;
		[SerializeField] private TextMeshProUGUI _timeLabel;
		[SerializeField] private TextMeshProUGUI _unreadCountLabel;
		[SerializeField] private GameObject _unreadObj;
		[SerializeField] private Button _openButton;

		private readonly StringBuilder _timeStringBuilder = new StringBuilder();
		private SocialPlayerInfo _playerInfo;
		private Action<SocialPlayerInfo> _onClick;

		public void Repaint(ChatsListItemData data, Action<SocialPlayerInfo> onClick)
		{
			_playerInfo = data.PlayerInfo;
			_onClick = onClick;

			_avatar.Repaint(data.PlayerInfo, false);

			// If there is no last message or no message body, the labels are set to empty, so a
			// reused row keeps none of its previous chat's text.
			var lastMessage = data.Chat.LastMessage;
			if (_lastMessageLabel != null)
				_lastMessageLabel.text = lastMessage != null && lastMessage.MessageBody != null ? lastMessage.MessageBody.Text : string.Empty;
			if (_timeLabel != null)
				_timeLabel.text = lastMessage != null ? SocialTools.GetTimeString(lastMessage.Time, _timeStringBuilder) : string.Empty;

			var unreadCount = data.Chat.UnreadCount;
			if (_unreadCountLabel != null)
				_unreadCountLabel.text = unreadCount.ToString();
			// The count label is always written, but the badge shows only above zero: a count of 0
			// hides it, and a count of 3 shows "3".
			if (_unreadObj != null)
				_unreadObj.SetActive(unreadCount > 0);
		}

		private void Start()
		{
			if (_openButton != null)
			{
				// Removing first leaves exactly one listener on the button.
				_openButton.onClick.RemoveListener(OnOpenButtonClick);
				_openButton.onClick.AddListener(OnOpenButtonClick);
			}
		}

		private void OnDestroy()
		{
			if (_openButton != null)
				_openButton.onClick.RemoveListener(OnOpenButtonClick);
		}

		private void OnOpenButtonClick()
		{
			// Clicks before the first Repaint do nothing.
			if (_playerInfo != null)
				_onClick?.Invoke(_playerInfo);
		}
	}
}
