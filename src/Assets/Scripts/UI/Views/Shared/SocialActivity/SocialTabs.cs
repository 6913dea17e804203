using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Views.Shared.SocialActivity.ChatsTab;
using Assets.Scripts.UI.Views.Shared.SocialActivity.InvitesTab;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
	/// <summary>
	/// Tab switcher of the social screen: friends, chats and friend requests, plus the chat with
	/// one player, which takes the whole panel while open. Only the current tab's panel is shown.
	/// </summary>
	internal class SocialTabs : MonoBehaviour
	{
		public enum Type
		{
			None,
			Friends,
			Chats,
			Notifications,
			Chat
		}

		[SerializeField] private FriendsList _friendsList;
		[SerializeField] private ChatsList _chatsList;
		[SerializeField] private InvitesList _invitesList;
		[SerializeField] private ChatBlock _chatBlock;

		[SerializeField] private Button _friendsButton;
		[SerializeField] private Button _chatsButton;
		[SerializeField] private Button _notificationsButton;

		public Type CurrentTab { get; private set; }

		private void Awake()
		{
			if (_friendsButton != null) _friendsButton.onClick.AddListener(OnFriendsButtonClick);
			if (_chatsButton != null) _chatsButton.onClick.AddListener(OnChatsButtonClick);
			if (_notificationsButton != null) _notificationsButton.onClick.AddListener(OnNotificationsButtonClick);
		}

		private void OnDestroy()
		{
			if (_friendsButton != null) _friendsButton.onClick.RemoveListener(OnFriendsButtonClick);
			if (_chatsButton != null) _chatsButton.onClick.RemoveListener(OnChatsButtonClick);
			if (_notificationsButton != null) _notificationsButton.onClick.RemoveListener(OnNotificationsButtonClick);
		}

		/// <summary>
		/// Shows the given tab's panel and hides the others; None hides them all. Switching to Chat
		/// shows the chat last opened, if any.
		/// </summary>
		public void SwitchTo(Type tab)
		{
			if (tab == Type.Chat && (_chatBlock == null || _chatBlock.Interlocutor == null))
			{
				tab = Type.Chats;
			}

			CurrentTab = tab;

			SetShown(_friendsList, tab == Type.Friends);
			SetShown(_chatsList, tab == Type.Chats);
			SetShown(_invitesList, tab == Type.Notifications);
			SetShown(_chatBlock, tab == Type.Chat);
		}

		/// <summary>
		/// Opens the chat with the player over the tabs; the chat's back button returns to the chats
		/// tab.
		/// </summary>
		public void OpenChatBlock(SocialPlayerInfo playerInfo)
		{
			if (playerInfo == null || _chatBlock == null)
			{
				return;
			}

			SwitchTo(Type.None);
			CurrentTab = Type.Chat;

			_chatBlock.Repaint(playerInfo, SocialModel.Instance.GetChatInfoByPlayerId(playerInfo.PlayerId));
			_chatBlock.Show();
		}

		/// <summary>
		/// Locks or unlocks the tab buttons, e.g. while the social data is being validated.
		/// </summary>
		public void Activate(bool active)
		{
			if (_friendsButton != null) _friendsButton.interactable = active;
			if (_chatsButton != null) _chatsButton.interactable = active;
			if (_notificationsButton != null) _notificationsButton.interactable = active;
		}

		private static void SetShown(HideableView view, bool isShown)
		{
			if (view == null)
			{
				return;
			}

			if (isShown)
			{
				view.Show();
			}
			else
			{
				view.Hide();
			}
		}

		private void OnFriendsButtonClick()
		{
			SwitchTo(Type.Friends);
		}

		private void OnChatsButtonClick()
		{
			SwitchTo(Type.Chats);
		}

		private void OnNotificationsButtonClick()
		{
			SwitchTo(Type.Notifications);
		}
	}
}
