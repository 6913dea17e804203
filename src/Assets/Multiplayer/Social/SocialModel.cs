/*
 * Keeps the player's cached social data and turns incoming server responses into typed event
 * arguments for listeners registered by message key. Responses queued through CompleteResponse are
 * drained in Update, and each goes through SafeExecuteResponse so one exception does not stop the
 * rest. ExecuteGlobalResponse then matches each by message type, and Callback delivers it. Init
 * builds the callback table and data, waits for authorization before forcing a full validation,
 * and subscribes to connection and VK authentication changes. After a reconnect, the cached data
 * is revalidated by hash and room and player statuses are requested again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer.EventArguments.Social;
using Assets.Multiplayer.Service;
using Assets.Scripts;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Social;
using Assets.Scripts.UI;
using Assets.VkApiForMobile.Scripts;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Task = Extensions.Tasks.Task;


namespace Assets.Multiplayer.Social
{
	public class SocialModel: InstanceBase<SocialModel>
	{
		public static class EventTypes
		{
			public const string EvtMessage = "EvtMessage";
			public const string AcceptInvite = "AcceptInvite";
			public const string EvtAcceptInvite = "EvtAcceptInvite";
			public const string EvtDeclineInvite = "EvtDeclineInvite";
			public const string EvtInvite = "EvtInvite";
			public const string RoomInvite = "RoomInvite";
			public const string RoomInviteExpired = "RoomInviteExpired";
			public const string SocialFriendAdded = "SocialFriendAdded";
		}

		public const string PLVID = "PLVID";
		
		public const int MessagesOnPageCount = 100;

		public event Action DataValidationStarted;
		public event Action<bool> DataValidationCompleted;
		public event Action<bool> VKLoadFriendsCallbackReceived;
		
		public List<SocialInviteInfo> InvitesIn		{ get { return _data.InvitesIn; } }
		public List<string> InvitesOut			{ get { return _data.InvitesOut;} }
		public List<SocialPlayerInfo> Friends		{ get { return _data.Friends;} }
		public List<ChatBaseInfo> Chats { get { return _data.Chats; } }
		public string DataHash { get { return _data.Hash; } }

		public bool WasDataValidationCompleted { get; private set; }
		
		public bool IsVkProfileDataReceived { get; private set; }

		[SerializeField]
		private SocialDataValidator _dataValidator;
		
		/// <summary>
		/// Maps a message type to its listeners in registration order; every add, remove and
		/// dispatch takes _callbacksLock first.
		/// </summary>
		private Dictionary<string, List<Action<EventArgs>>> _callbacks;
		private object _callbacksLock;

		/// <summary>
		/// Filled by CompleteResponse and emptied in Update, so responses are handled in the frame
		/// loop rather than inside CompleteResponse.
		/// </summary>
		private readonly Queue<Response> _responses = new Queue<Response>();

		private SocialData _data;
		
		/// <summary>
		/// Set on disconnect so that only a reconnection, not the first connection, triggers
		/// revalidation.
		/// </summary>
		private bool _wasDisconnect;
		
		public bool IsFriend(string playerId)
		{
			return _data.FriendsById.ContainsKey(playerId);
		}

		public IUserProfile[] GetFriendsVK()
		{
			var isAuthenticated = SocialManager.IsAuthenticatedInPlatform("VkSocialPlatform");
			// Returns an empty array rather than null when VK is not authenticated or no VK
			// friends have been loaded.
			return isAuthenticated && _data.FriendsVK != null ? _data.FriendsVK : new IUserProfile[] {};
		}

		public List<int> GetFriendsGroupsByPlayerId(string playerId)
		{
			// Like the other dictionary lookups below, a missing key yields null instead of
			// throwing.
			_data.FriendsGroupsByPlayerId.TryGetValue(playerId, out var friendsGroup);
			return friendsGroup;
		}

		public SocialPlayerInfo GetFriendDataById(string playerId)
		{
			_data.FriendsById.TryGetValue(playerId, out var friend);
			return friend;
		}

		public SocialChatHistory GetChatHistoryById(string chatId)
		{
			_data.ChatHistoryById.TryGetValue(chatId, out var history);
			return history;
		}

		public int GetInvitesCount()
		{
			return _data.InvitesIn.Count;
		}

		public ChatBaseInfo GetChatInfoByPlayerId(string playerId)
		{
			_data.ChatsByPlayerId.TryGetValue(playerId, out var chat);
			return chat;
		}

		public ChatBaseInfo GetChatInfoById(string chatId)
		{
			// Linear search over the chat list; returns null when no chat has this id.
			var chat = _data.Chats.Find(a => a.Id == chatId);
			return chat;
		}

		public void ClearInvitesToTableStatuses()
		{
			_data.InviteToTableStatusByPlayerId.Clear();
		}

		public void ClearChatHistoryExceptFirstPage(string chatId)
		{
			// Missing data or a null id returns quietly; only an unknown chat id is reported to
			// the remote logger.
			if (_data == null || _data.ChatHistoryById == null || chatId == null) return;
			if (_data.ChatHistoryById.ContainsKey(chatId))
			{
				var history = _data.ChatHistoryById[chatId];
				if (history.Messages.Count > MessagesOnPageCount)
				{
					// Example: a history of 250 messages gives 150, so the first 150 entries are
					// removed and the last 100 stay. Both page counters then return to 0.
					var startIndexToRemove = history.Messages.Count - MessagesOnPageCount;

                    if (startIndexToRemove > 0)
					{
						history.Messages.RemoveRange(0, startIndexToRemove);
						history.MaxPageNumber = 0;
						history.MinPageNumber = 0;
					}
				}
			}
            else
            {
                RemoteLogger.Instance.LogMessage("social_model_error", "ClearChatHistoryExceptFirstPage: _data.ChatHistoryById dict does not contains history for passed chat id.");
            }
		}

		public int GetUnreadMessagesCount()
		{
			var count = 0;

			foreach (var chat in _data.Chats)
			{
				count += chat.UnreadCount;
			}

			return count;
		}

		public InviteToTableStatus GetInviteToTableStatus(string playerId)
		{
			var state = InviteToTableStatus.NotSent;
			_data.InviteToTableStatusByPlayerId.TryGetValue(playerId, out state);
			return state;
		}

		public void ValidateCachedData()
		{
			// Passes the current hash so the validator can skip the full download when the server
			// reports the same one. Listeners hear of the start only after the request is set up.
			_dataValidator.Validate(_data.Hash, OnValidationFinished);
			DataValidationStarted?.Invoke();
		}

		/// <summary>
		/// A null key is ignored. Without isSingle, a key can collect any number of listeners,
		/// including the same delegate twice, which then runs twice per response. With isSingle,
		/// the callback is added only when the key has no listeners yet; otherwise a warning with
		/// the current stack trace is logged and nothing changes.
		/// </summary>
		public void AddCallback(string key, Action<EventArgs> callback, bool isSingle = false)
		{
			if (key == null)
			{
				return;
			}

			lock (_callbacksLock)
			{
				if (!_callbacks.ContainsKey(key))
				{
					_callbacks.Add(key, new List<Action<EventArgs>> {callback});
				}
				else if (!isSingle)
				{
					_callbacks[key].Add(callback);
				}
				else
				{
					var stackTrace = new System.Diagnostics.StackTrace();
					SyrinoLogger.LogWarningFormat("Attempt to add a callback {0} that is already in the list.\nStackTrace: {1}", key, stackTrace);
				}

			}
		}

		/// <summary>
		/// With a callback, only its first matching registration is removed, and the key is dropped
		/// once its list is empty. With no callback, every listener for the key is removed at once.
		/// </summary>
		public void RemoveCallback(string key, Action<EventArgs> callback = null)
		{
			if (key == null)
			{
				return;
			}

			lock (_callbacksLock)
			{
				if (_callbacks.ContainsKey(key))
				{
					if (callback != null)
					{
						_callbacks[key].Remove(callback);

						if (_callbacks[key].Count == 0)
						{
							_callbacks.Remove(key);
						}
					}
					else
					{
						_callbacks.Remove(key);
					}
				}
			}
		}

		public void CompleteResponse(Response response)
		{
			_responses.Enqueue(response);
		}

		public override void Init()
		{
			base.Init();
			ConsoleFormer.SetExecuteResponse(ExecuteResponse);
			// The lock and table are created here, so adding, removing or dispatching callbacks
			// depends on Init having run.
			_callbacksLock = new object();
			_callbacks = new Dictionary<string, List<Action<EventArgs>>>();
			_data = new SocialData(this);

			StartCoroutine(InitSocialAsync());
			
			MultiplayerController.Execute(() =>
			{
				// Unsubscribing before subscribing keeps a repeated Init from attaching the same
				// handler twice.
				MultiplayerController.Instance.Connected -= OnConnected;
				MultiplayerController.Instance.Connected += OnConnected;

				MultiplayerController.Instance.Disconnected -= OnDisconnected;
				MultiplayerController.Instance.Disconnected += OnDisconnected;
			});
			
			AuthManager.Execute(() =>
			{
				AuthManager.Instance.VKAuthenticationStatusChanged -= OnVKAuthenticationStatusChanged;
				AuthManager.Instance.VKAuthenticationStatusChanged += OnVKAuthenticationStatusChanged;
			});
			
			SocialManager.Execute(socialManager =>
			{
				var platform = SocialManager.Instance.GetPlatform("VkSocialPlatform") as VkSocialPlatform;

				// VK data is loaded at once only when VK is already authenticated; otherwise
				// OnVKAuthenticationStatusChanged loads it after a successful login.
				if (platform.IsAuthenticated)
				{
					LoadVKData();
				}
			});
		}

		private void OnVKAuthenticationStatusChanged(bool isAuthenticatedVK)
		{
			if (!isAuthenticatedVK)
			{
				return;
			}
			
			LoadVKData();
		}
		
		private void LoadVKData()
		{
			// Logs an error and loads nothing when SocialManager has not finished initializing.
			if (!SocialManager.IsCompleteItilialize)
			{
				FullLogs.LogError("SocialData_vk_friends_error", "An attempt to use not initialized SocialManager");
				return;
			}
				
			SocialManager.Execute(() =>
			{
				var vkPlatform = SocialManager.UnsafeGetPlatform<VkSocialPlatform>("VkSocialPlatform");
				
				Debug.Log("vkPlatform.LoadFriends()");
				// Friend loading reports its outcome only through VKLoadFriendsCallbackReceived,
				// while profile loading records its outcome in IsVkProfileDataReceived.
				vkPlatform.LoadFriends(vkPlatform.localUser, isSuccess =>
				{
					VKLoadFriendsCallbackReceived?.Invoke(isSuccess);
				});
				
				vkPlatform.LoadProfile(vkPlatform.localUser, (bool isSuccess) =>
				{
					IsVkProfileDataReceived = isSuccess;
				});
			});
		}

		private void Update()
		{
			// Drains every queued response, including any that handlers queue during this loop.
			while (_responses.Count > 0)
			{
				var response = _responses.Dequeue();
				SafeExecuteResponse(response);
			}
		}

		private IEnumerator InitSocialAsync()
		{
			// Polls once per frame until AuthManager exists and reports an authorized user. It
			// then requests the full social info directly instead of comparing hashes.
			while (!AuthManager.IsInitialized || !AuthManager.Instance.IsAuthorized)
			{
				yield return null;
			}

			_dataValidator.ForceValidate(OnValidationFinished);
			DataValidationStarted?.Invoke();
		}

		private void OnDisconnected(object sender, Assets.Multiplayer.EventArguments.DisconnectedEventArgs e)
		{
			_wasDisconnect = true;
		}

		private void OnConnected(object sender, EventArgs e)
		{
			if (_wasDisconnect)
			{
				_wasDisconnect = false;
                // The revalidation and status refresh are handed to Task together with this
                // condition, which requires AuthManager to be fully initialized and authorized.
                Func<bool> condition = () => AuthManager.IsCompleteItilialize && AuthManager.Instance.IsAuthorized;
				Action validate = () =>
				{
					ValidateCachedData();
					UpdateStatuses();
				};
				new Task(validate, condition).Start();
			}
		}
		
		private void UpdateStatuses()
		{
			if (MultiplayerController.IsInitialized)
			{
				// Room invite statuses are requested only while the player is in a room; known
				// player statuses are requested whenever MultiplayerController is initialized.
				if (PlayerDataStorage.CurrentRoom != null)
					MultiplayerController.Instance.GetRoomInvitesStatus(PlayerDataStorage.CurrentRoom.Id);
				
				MultiplayerController.Instance.GetKnownPlayersStatus();
			}
		}

		private void OnValidationFinished(bool success)
		{
			if (success)
			{
				// Stays true once any validation succeeds; a later failure does not clear it,
				// though listeners still receive false.
				WasDataValidationCompleted = true;
			}

			DataValidationCompleted?.Invoke(success);
		}

		private void SafeExecuteResponse(Response response)
		{
			try
			{
				ExecuteResponse(response);
			}
			catch (Exception ex)
			{
				SyrinoLogger.LogError(ex.ToString());
				if (RemoteLogger.IsInitialized)
				{
					// The raw response is included so the payload that caused the exception can be
					// inspected.
					RemoteLogger.Instance.LogMessage("social_model_exception", $"Exception: {ex.Message}; StackTrace: {ex.StackTrace}; Response: {response.RawResponse}");
				}
			}
		}

		private void ExecuteResponse(Response response)
		{
			ExecuteGlobalResponse(response);
		}

		private bool ExecuteGlobalResponse(Response response)
		{
			// Each message type selects the event-args class that parses the response, and several
			// types share one; for example, the eight player events all use
			// SocialPlayerInfoEventArgs. Unknown types return false and notify nobody.
			switch (response.MessageType)
			{
				case "EvtInvite":
				case "EvtAcceptInvite":
				case "EvtDeclineInvite":
				case "EvtRemoveFriend":
				case "EvtAddToBlacklist":
				case "EvtRemoveFromBlacklist":
				case "EvtInviteCancelled":
				case "EvtAddFriendForce":
					Callback(response.MessageType, new SocialPlayerInfoEventArgs(response));
					break;
				case "SendInvite":
				case "AcceptInvite":
				case "DeclineInvite":
				case "RemoveFriend":
				case "AddToBlacklist":
				case "RemoveFromBlacklist":
					Callback(response.MessageType, new SocialCallbackEventArgs(response));
					break;
				case "GetSocialInfo":
					Callback(response.MessageType, new SocialFullInfoEventArgs(response));
					break;
				case "AcceptInviteBatch":
				case "DeclineInviteBatch":
					Callback(response.MessageType, new SocialIdsListEventArgs(response));
					break;
				case "EvtMessage":
					Callback(response.MessageType, new SocialReceiveMessageEventArgs(response));
					break;
				case "SendMessage":
					Callback(response.MessageType, new SocialSendMessageEventArgs(response));
					break;
				case "ChatHistory":
					Callback(response.MessageType, new SocialChatHistoryEventArgs(response));
					break;
				case "MarkReadMessage":
					Callback(response.MessageType, new SocialMarkMessageReadEventArgs(response));
					break;
				case "EvtMarkReadMessage":
					Callback(response.MessageType, new SocialMessageReadEventArgs(response));
					break;
				case "DeleteChatHistory":
					Callback(response.MessageType, new SocialDeleteChatHistoryEventArgs(response));
					break;
				case "PlayerOnline":
				case "PlayerOffline":
					Callback(response.MessageType, new SocialOnlineStatusEventArgs(response));
					break;
				case "GetPlayerInfo":
					Callback(response.MessageType, new SocialGetPlayerInfoEventArgs(response));
					break;
				case "GetMutationId":
					Callback(response.MessageType, new SocialGetHashEventArgs(response));
					break;
				case "FindByReferralCode":
					Callback(response.MessageType, new SocialIdsListEventArgs(response));
					break;
				case "PlayerStatus":
					Callback(response.MessageType, new SocialPlayerStatusChangedEventArgs(response));
					break;
				case "RoomInviteResult":
					Callback(response.MessageType, new SocialRoomInviteResultEventArgs(response));
					break;
				case "RoomInvite":
					Callback(response.MessageType, new SocialRoomInviteEventArgs(response));
					break;
				case "SocialFriendAdded":
					Callback(response.MessageType, new SocialFriendAddedEventArgs(response));
					break;
				case "RoomInviteCB":
					Callback(response.MessageType, new SocialRoomInviteCallbackEventArgs(response));
					break;
				case "RoomInvitesStatus":
					Callback(response.MessageType, new SocialRoomInvitesStatusEventArgs(response));
					break;
				case "RoomInviteTimerStart":
					Callback(response.MessageType, new SocialRoomInviteTimerStartEventArgs(response));
					break;
				case "RoomInviteTimeOut":
					Callback(response.MessageType, new SocialRoomInviteTimeOutEventArgs(response));
					break;
				case "RoomInviteExpired":
					Callback(response.MessageType, new SocialRoomInviteExpiredEventArgs(response));
					break;
				case "FriendGroups":
					Callback(response.MessageType, new SocialFriendGroupsEventArgs(response));
					break;
				case "MakeRoomPublic":
					Callback(response.MessageType, new SocialMakeRoomPublicEventArgs(response));
					break;
				case "GetKnownPlayersStatus":
					Callback(response.MessageType, new SocialGetKnownPlayersStatusEventArgs(response));
					break;
				default: return false;
			}
			return true;
		}

		private void Callback(string key, EventArgs e)
		{
			if (key == null)
			{
				return;
			}

			lock (_callbacksLock)
			{
				if (_callbacks.ContainsKey(key))
				{
					// Listeners run from a copy, so a callback may add or remove listeners for
					// this key without breaking the loop. The lock is held while they run, but C#
					// locks are reentrant, so the same thread can still call AddCallback or
					// RemoveCallback from inside a callback.
					var callbacks = _callbacks[key].ToArray();
					if (callbacks != null)
					{
						foreach (var callback in callbacks)
						{
							callback(e);
						}
					}
				}
			}
		}
	}
}
