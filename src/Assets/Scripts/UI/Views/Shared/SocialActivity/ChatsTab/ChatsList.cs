using System;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Social;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.InfiniteScroll;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Shared.SocialActivity.ChatsTab
{
	/// <summary>
	/// The chats tab: one row per chat, newest first, with the interlocutor and the last message.
	/// A friend's data comes from the model; for other players it is asked from the server and the
	/// row appears once it arrives.
	/// </summary>
	internal class ChatsList : HideableView
	{
		[SerializeField] private InfiniteScrollRect _scroll;
		[SerializeField] private GameObject _emptyObj;

		private readonly List<ChatsListItemData> _chatsToDisplay = new List<ChatsListItemData>();
		private readonly Dictionary<string, SocialPlayerInfo> _playersById = new Dictionary<string, SocialPlayerInfo>();
		private readonly HashSet<string> _requestedPlayers = new HashSet<string>();

		private ChatsScrollAdapter _scrollAdapter;
		private Action<SocialPlayerInfo> _onItemClickAction;

		public void SetOnItemClickAction(Action<SocialPlayerInfo> action)
		{
			_onItemClickAction = action;
		}

		/// <summary>
		/// Callbacks are kept only while the tab is shown; the list is rebuilt from the model on
		/// each show.
		/// </summary>
		protected override void OnShow()
		{
			if (_scrollAdapter == null)
			{
				_scrollAdapter = new ChatsScrollAdapter(_scroll, ResourcesSystem.GetPrefab);
				_scroll.SetAdapter(_scrollAdapter);
			}

			SocialModel.Instance.AddCallback("GetSocialInfo", OnChatsChanged);
			SocialModel.Instance.AddCallback("EvtMessage", OnChatsChanged);
			SocialModel.Instance.AddCallback("SendMessage", OnChatsChanged);
			SocialModel.Instance.AddCallback("MarkReadMessage", OnChatsChanged);
			SocialModel.Instance.AddCallback("EvtMarkReadMessage", OnChatsChanged);
			SocialModel.Instance.AddCallback("DeleteChatHistory", OnChatsChanged);
			SocialModel.Instance.AddCallback("GetPlayerInfo", OnPlayerInfoReceived);

			_scroll.enabled = true;
			_scroll.SetActive(true);
			Repaint();
		}

		protected override void OnHide()
		{
			if (InstanceBase<SocialModel>.IsInitialized)
			{
				SocialModel.Instance.RemoveCallback("GetSocialInfo", OnChatsChanged);
				SocialModel.Instance.RemoveCallback("EvtMessage", OnChatsChanged);
				SocialModel.Instance.RemoveCallback("SendMessage", OnChatsChanged);
				SocialModel.Instance.RemoveCallback("MarkReadMessage", OnChatsChanged);
				SocialModel.Instance.RemoveCallback("EvtMarkReadMessage", OnChatsChanged);
				SocialModel.Instance.RemoveCallback("DeleteChatHistory", OnChatsChanged);
				SocialModel.Instance.RemoveCallback("GetPlayerInfo", OnPlayerInfoReceived);
			}

			if (_scroll != null && _scroll.IsAwakeComplete)
			{
				_scroll.SetActive(false);
			}
		}

		private void OnChatsChanged(EventArgs obj)
		{
			Repaint();
		}

		private void OnPlayerInfoReceived(EventArgs obj)
		{
			var args = (SocialGetPlayerInfoEventArgs)obj;
			if (!args.IsSuccess || args.PlayerInfo == null || !_requestedPlayers.Contains(args.PlayerId))
			{
				return;
			}

			_playersById[args.PlayerId] = args.PlayerInfo;
			Repaint();
		}

		private void Repaint()
		{
			_chatsToDisplay.Clear();

			var chats = new List<ChatBaseInfo>(SocialModel.Instance.Chats);
			// ChatBaseInfo orders by the last message's time, newest first.
			chats.RemoveAll(chat => chat == null || chat.IsHidden || chat.LastMessage == null);
			chats.Sort();

			foreach (var chat in chats)
			{
				var playerInfo = GetPlayerInfo(chat.PlayerId);
				if (playerInfo != null)
				{
					_chatsToDisplay.Add(new ChatsListItemData(chat, playerInfo));
				}
			}

			if (_emptyObj != null)
			{
				_emptyObj.SetActive(_chatsToDisplay.Count == 0);
			}

			_scrollAdapter.Repaint(_chatsToDisplay, OnItemClick);
		}

		/// <summary>
		/// Null until the player's data is known; asks the server once per player.
		/// </summary>
		private SocialPlayerInfo GetPlayerInfo(string playerId)
		{
			var friend = SocialModel.Instance.GetFriendDataById(playerId);
			if (friend != null)
			{
				return friend;
			}

			SocialPlayerInfo playerInfo;
			if (_playersById.TryGetValue(playerId, out playerInfo))
			{
				return playerInfo;
			}

			if (_requestedPlayers.Add(playerId))
			{
				MultiplayerController.Instance.GetPlayerInfo(playerId);
			}

			return null;
		}

		private void OnItemClick(SocialPlayerInfo playerInfo)
		{
			_onItemClickAction?.Invoke(playerInfo);
		}
	}

	/// <summary>
	/// A chat row's data: the chat and its interlocutor.
	/// </summary>
	internal class ChatsListItemData
	{
		public ChatsListItemData(ChatBaseInfo chat, SocialPlayerInfo playerInfo)
		{
			Chat = chat;
			PlayerInfo = playerInfo;
		}

		public ChatBaseInfo Chat { get; private set; }

		public SocialPlayerInfo PlayerInfo { get; private set; }
	}
}
