/*
 * Displays one friend row and forwards taps on its chat button. Repaint makes the row visible,
 * stores the player, chat block and click action, and refreshes the avatar. The chat button then
 * calls the stored action with the stored player, or does nothing when no action was given. Hide
 * and Show switch visibility and input through the CanvasGroup while the object stays active.
 */
using System;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Views.Shared.SocialActivity.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity
{
	internal class FriendsListItem : MonoBehaviour
	{
		[SerializeField]
		private CanvasGroup _canvasGroup;

		[SerializeField]
		private Button _chatButton;

		[SerializeField]
		private SocialFriendAvatar _avatarInfo;

		private ChatBlock _chatBlock;

		private SocialPlayerInfo _playerInfo;

		private Action<SocialPlayerInfo> _onClickAction;

		public void Repaint(SocialPlayerInfo playerInfo, ChatBlock chatBlock, Action<SocialPlayerInfo> onClickAction)
		{
			Show();
			_playerInfo = playerInfo;
			_chatBlock = chatBlock;
			_onClickAction = onClickAction;
			_avatarInfo.Repaint(playerInfo, false);
		}

		private void Start()
		{
			ClearEvents();
			_chatButton.onClick.AddListener(OnChatButtonClick);
		}

		private void OnDestroy()
		{
			ClearEvents();
		}

		private void ClearEvents()
		{
			_chatButton.onClick.RemoveListener(OnChatButtonClick);
		}

		private void OnChatButtonClick()
		{
			if (_onClickAction != null)
			{
				_onClickAction(_playerInfo);
			}
		}

		public void Hide()
		{
			_canvasGroup.alpha = 0f;
			_canvasGroup.blocksRaycasts = false;
		}

		public void Show()
		{
			_canvasGroup.alpha = 1f;
			_canvasGroup.blocksRaycasts = true;
		}
	}
}
