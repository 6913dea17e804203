/*
 * Keeps a client-side copy of the player's social state: friends, incoming and outgoing friend
 * invites, chats and their message history, a blacklist, invite-to-table statuses and friend
 * groups for the current room. The constructor subscribes handlers to named events on a
 * SocialModel. Each handler casts the incoming EventArgs to its concrete type and, for callbacks
 * that carry success, changes state only when IsSuccess is true. Separately, every one of those
 * events also goes through UpdateHashCallback, which keeps the most recent non-empty hash.
 * GetSocialInfoCallback rebuilds friends, incoming invites, outgoing invites and chats from a full
 * snapshot, while the other handlers apply single changes on top of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.EventArguments.Social;
using static Assets.Multiplayer.Social.SocialTestData;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Social;
using Assets.Scripts.Social.SocialPlatforms;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Multiplayer.Social
{
    public class SocialData
    {
        /// <summary>
        /// Lookup of friends by player id. Every handler that adds or removes a friend updates this
        /// dictionary and _friends together, so both should hold the same players.
        /// </summary>
        private Dictionary<string, SocialPlayerInfo> _friendsById = new Dictionary<string, SocialPlayerInfo>();
        /// <summary>
        /// Ordered list of the same friend objects as _friendsById. Additions check for an existing
        /// PlayerId first, so a player appears at most once when added through these handlers.
        /// </summary>
        private List<SocialPlayerInfo> _friends = new List<SocialPlayerInfo>();

        /// <summary>
        /// Filled only by LoadVKFriendsCallback from the "VkSocialPlatform" platform's local user.
        /// It stays null until the first successful load.
        /// </summary>
        private IUserProfile[] _friendsVK;
        
        /// <summary>
        /// Invites other players sent to the local player. Each entry wraps a SocialPlayerInfo
        /// whose online flags are updated in place by the status handlers.
        /// </summary>
        private List<SocialInviteInfo> _invitesIn = new List<SocialInviteInfo>();
        /// <summary>
        /// Outgoing invites stored as plain player ids, not player objects.
        /// </summary>
        private List<string> _invitesOut = new List<string>();
        
        /// <summary>
        /// Chat summaries in order, mirrored by _chatsByInterlocutorId, which is keyed by the other
        /// player's id rather than the chat id.
        /// </summary>
        private List<ChatBaseInfo> _chats = new List<ChatBaseInfo>();
        private Dictionary<string, ChatBaseInfo> _chatsByInterlocutorId = new Dictionary<string, ChatBaseInfo>();
        /// <summary>
        /// Player ids blacklisted in this session; AddToBlacklistCallback skips ids already
        /// present, so each id is stored once.
        /// </summary>
        private List<string> _blackList = new List<string>();

        /// <summary>
        /// Loaded message pages keyed by chat id, not by player id. GetSocialInfoCallback does not
        /// clear this, so histories survive a full refresh.
        /// </summary>
        private Dictionary<string, SocialChatHistory> _chatHistoryById = new Dictionary<string, SocialChatHistory>();

        /// <summary>
        /// Latest known table-invite status per invited player id; entries are overwritten, never
        /// removed here.
        /// </summary>
        private Dictionary<string, InviteToTableStatus> _inviteToTableStatusByPlayerId =
            new Dictionary<string, InviteToTableStatus>();

        /// <summary>
        /// Group numbers per player id for the current room, replaced as a whole by
        /// OnFriendsGroupsUpdated.
        /// </summary>
        private Dictionary<string, List<int>> _friendsGroupsByPlayerId = new Dictionary<string, List<int>>();

        /// <summary>
        /// Most recent non-empty hash seen on any subscribed event; an event without a hash leaves
        /// the old value in place.
        /// </summary>
        private string _hash;

        /// <summary>
        /// Needs a SocialModel that raises events by these names. The hash subscriptions cover the
        /// same 27 names as the specific handlers below, so every handled event also refreshes the
        /// hash.
        /// </summary>
        public SocialData(SocialModel socialModel)
        {
            socialModel.AddCallback("EvtInvite", UpdateHashCallback);
            socialModel.AddCallback("DeclineInvite", UpdateHashCallback);
            socialModel.AddCallback("AcceptInvite", UpdateHashCallback);
            socialModel.AddCallback("EvtAcceptInvite", UpdateHashCallback);
            socialModel.AddCallback("EvtDeclineInvite", UpdateHashCallback);
            socialModel.AddCallback("RemoveFriend", UpdateHashCallback);
            socialModel.AddCallback("EvtRemoveFriend", UpdateHashCallback);
            socialModel.AddCallback("SendInvite", UpdateHashCallback);
            socialModel.AddCallback("GetSocialInfo", UpdateHashCallback);
            socialModel.AddCallback("AddToBlacklist", UpdateHashCallback);
            socialModel.AddCallback("RemoveFromBlacklist", UpdateHashCallback);
            socialModel.AddCallback("AcceptInviteBatch", UpdateHashCallback);
            socialModel.AddCallback("DeclineInviteBatch", UpdateHashCallback);
            socialModel.AddCallback("SendMessage", UpdateHashCallback);
            socialModel.AddCallback("EvtMessage", UpdateHashCallback);
            socialModel.AddCallback("ChatHistory", UpdateHashCallback);
            socialModel.AddCallback("EvtMarkReadMessage", UpdateHashCallback);
            socialModel.AddCallback("MarkReadMessage", UpdateHashCallback);
            socialModel.AddCallback("DeleteChatHistory", UpdateHashCallback);
            socialModel.AddCallback("PlayerStatus", UpdateHashCallback);
            socialModel.AddCallback("EvtAddFriendForce", UpdateHashCallback);
            socialModel.AddCallback("RoomInviteResult", UpdateHashCallback);
            socialModel.AddCallback("RoomInviteCB", UpdateHashCallback);
            socialModel.AddCallback("RoomInvitesStatus", UpdateHashCallback);
            socialModel.AddCallback("FriendGroups", UpdateHashCallback);
            socialModel.AddCallback("MakeRoomPublic", UpdateHashCallback);
            socialModel.AddCallback("GetKnownPlayersStatus", UpdateHashCallback);

            socialModel.AddCallback("EvtInvite", OnInviteReceived);
            socialModel.AddCallback("DeclineInvite", DeclineInviteCallback);
            socialModel.AddCallback("AcceptInvite", AcceptInviteCallback);
            socialModel.AddCallback("EvtAcceptInvite", OnInviteAccepted);
            socialModel.AddCallback("EvtDeclineInvite", OnInviteDeclined);
            socialModel.AddCallback("RemoveFriend", RemoveFriendCallback);
            socialModel.AddCallback("EvtRemoveFriend", OnRemovedFromFriends);
            socialModel.AddCallback("SendInvite", SendInviteCallback);
            socialModel.AddCallback("GetSocialInfo", GetSocialInfoCallback);
            socialModel.AddCallback("AddToBlacklist", AddToBlacklistCallback);
            socialModel.AddCallback("RemoveFromBlacklist", RemoveFromBlacklistCallback);
            socialModel.AddCallback("AcceptInviteBatch", AcceptInviteBatchCallback);
            socialModel.AddCallback("DeclineInviteBatch", DeclineInviteBatchCallback);
            socialModel.AddCallback("SendMessage", SendMessageCallback);
            socialModel.AddCallback("EvtMessage", OnMessageReceived);
            socialModel.AddCallback("ChatHistory", GetChatHistoryCallback);
            socialModel.AddCallback("EvtMarkReadMessage", OnMessageRead);
            socialModel.AddCallback("MarkReadMessage", ReadMessageCallback);
            socialModel.AddCallback("DeleteChatHistory", DeleteChatHistoryCallback);
            socialModel.AddCallback("PlayerStatus", OnPlayerStatusChanged);
            socialModel.AddCallback("EvtAddFriendForce", OnFriendAdded);
            socialModel.AddCallback("RoomInviteResult", OnGetRoomInviteAnswer);
            socialModel.AddCallback("RoomInviteCB", RoomInviteCallback);
            socialModel.AddCallback("RoomInvitesStatus", OnGetRoomInvitesStatus);
            socialModel.AddCallback("FriendGroups", OnFriendsGroupsUpdated);
            socialModel.AddCallback("MakeRoomPublic", OnRoomMadePublic);
            socialModel.AddCallback("GetKnownPlayersStatus", OnReceivePlayersStatuses);
            
            // VK friends come through a separate C# event rather than a named callback, so no hash
            // is taken from it.
            socialModel.VKLoadFriendsCallbackReceived += LoadVKFriendsCallback;
        }

        /// <summary>
        /// This and the properties below return the live collections, not copies, so callers see
        /// later changes and can mutate the shared state. GetSocialInfoCallback assigns new lists
        /// to _invitesOut and _chats, so a reference read from InvitesOut or Chats before a refresh
        /// stops tracking the data afterwards.
        /// </summary>
        public List<SocialPlayerInfo> Friends => _friends;

        public Dictionary<string, SocialPlayerInfo> FriendsById => _friendsById;

        public IUserProfile[] FriendsVK => _friendsVK;
        
        public List<SocialInviteInfo> InvitesIn => _invitesIn;

        public List<string> InvitesOut => _invitesOut;

        public List<ChatBaseInfo> Chats => _chats;

        public Dictionary<string, ChatBaseInfo> ChatsByPlayerId => _chatsByInterlocutorId;

        public Dictionary<string, SocialChatHistory> ChatHistoryById => _chatHistoryById;

        public string Hash => _hash;

        public Dictionary<string, List<int>> FriendsGroupsByPlayerId => _friendsGroupsByPlayerId;

        public Dictionary<string, InviteToTableStatus> InviteToTableStatusByPlayerId =>
            _inviteToTableStatusByPlayerId;

        //Test_Only
        private void GenerateTestData()
        {
            // Clears the existing collections before replacing them, so callers that kept the old
            // list references see them emptied.
            _friends.Clear();
            _friendsById.Clear();
            _invitesIn.Clear();
            _invitesOut.Clear();
            _chatsByInterlocutorId.Clear();
            _chats.Clear();

            // Replaces the dictionary with 60 generated players and builds _friends from its
            // values, so both views hold the same objects.
            _friendsById = SocialTestData.GeneratePlayers(60);
            _friends = _friendsById.Values.ToList();

            var invitesInPlayers = SocialTestData.GeneratePlayersList(10);
            foreach (var invitePlayer in invitesInPlayers)
            {
                _invitesIn.Add(new SocialInviteInfo(invitePlayer, SocialInviteInfo.InviteState.Received));
            }

            // Outgoing invites are 15 generated ids, independent of the generated friends.
            _invitesOut = SocialTestData.GeneratePlayersIds(15);

            // Chats and histories are generated for the friend ids, and _chats is taken from the
            // dictionary values so both share the chat objects.
            _chatsByInterlocutorId = SocialTestData.GenerateChatsByPlayerId(_friendsById.Keys.ToList(), 50);
            _chats = _chatsByInterlocutorId.Values.ToList();

            _chatHistoryById = SocialTestData.GenerateChatsHistory(_friendsById.Keys.ToList(),
                _chats.Select(a => a.Id).ToList(), 50);
        }
        
        /// <summary>
        /// Returns early before SocialManager has finished initializing. If the load failed or the
        /// platform has no local user or friends, the previous array is kept rather than cleared.
        /// </summary>
        private void LoadVKFriendsCallback(bool success)
        {
            if (!InstanceBase<SocialManager>.IsCompleteItilialize)
                return;
            
            var platform = InstanceBase<SocialManager>.Instance.GetPlatform("VkSocialPlatform");
            if (success && platform.localUser != null && platform.localUser.friends != null)
                _friendsVK = platform.localUser.friends;
        }
        
        /// <summary>
        /// Applies a bulk status reply to every friend and every incoming-invite player. Outgoing
        /// invites are ids only, so they get no status. Nothing changes when the request failed.
        /// </summary>
        private void OnReceivePlayersStatuses(EventArgs obj)
        {
            var instance = obj as SocialGetKnownPlayersStatusEventArgs;
            if (instance.IsSuccess)
            {
                foreach (var friend in _friends)
                {
                    UpdateOnlineStatus(friend, instance.StatusesInfo);
                }

                foreach (var inInvite in _invitesIn)
                {
                    UpdateOnlineStatus(inInvite.PlayerInfo, instance.StatusesInfo);
                }
            }
        }

        /// <summary>
        /// A player missing from statusesInfo is marked offline and not in game. For a player that
        /// is present, IsOnline is copied and IsInGame is copied only when online. For example, an
        /// entry with IsOnline false and IsInGame true yields false for both. Indexing the
        /// dictionary a second time is only reached when IsOnline is true, which means the key was
        /// found.
        /// </summary>
        private void UpdateOnlineStatus(SocialPlayerInfo playerInfo,
            Dictionary<string, PlayerStatusInfo> statusesInfo)
        {
            playerInfo.IsOnline = statusesInfo.ContainsKey(playerInfo.PlayerId) &&
                                  statusesInfo[playerInfo.PlayerId].IsOnline;
            playerInfo.IsInGame = playerInfo.IsOnline ? statusesInfo[playerInfo.PlayerId].IsInGame : false;
        }

        /// <summary>
        /// A single player's status change is applied to the friend and to the matching incoming
        /// invite independently, since the same player may appear in both.
        /// </summary>
        private void OnPlayerStatusChanged(EventArgs obj)
        {
            var args = obj as SocialPlayerStatusChangedEventArgs;
            _friendsById.TryGetValue(args.PlayerId, out var friend);
            if (friend != null)
            {
                friend.IsOnline = args.IsOnline;
                friend.IsInGame = args.IsInGame;
            }

            var invite = _invitesIn.Find(a => a.PlayerInfo.PlayerId == args.PlayerId);
            if (invite != null)
            {
                invite.PlayerInfo.IsOnline = args.IsOnline;
                invite.PlayerInfo.IsInGame = args.IsInGame;
            }
        }

        /// <summary>
        /// The "as" cast yields null for event types that do not derive from EventArgsWithHash, and
        /// those events are ignored here.
        /// </summary>
        private void UpdateHashCallback(EventArgs obj)
        {
            EventArgsWithHash args = obj as EventArgsWithHash;

            if (args != null && !string.IsNullOrEmpty(args.Hash))
            {
                _hash = args.Hash;
            }
        }

        /// <summary>
        /// On success the chat with the other participant is kept but hidden, with its counters
        /// reset to zero and its loaded messages cleared. The chat and history entries themselves
        /// stay in both dictionaries, and AddMessage unhides the chat when a new message arrives.
        /// </summary>
        private void DeleteChatHistoryCallback(EventArgs obj)
        {
            var args = (SocialDeleteChatHistoryEventArgs) obj;
            if (args.IsSuccess)
            {
                // The participant list includes the local player, so the interlocutor is the first
                // id that differs from PlayerDataStorage.PlayerId.
                string interlocutorId =
                    args.PlayersIds.Find(a => a != PlayerDataStorage.PlayerId);

                // If no chat exists for that interlocutor, the error is logged remotely and the
                // history is left untouched.
                if (!_chatsByInterlocutorId.ContainsKey(interlocutorId))
                {
                    InstanceBase<RemoteLogger>.Instance.LogMessage("social_data_error",
                        "DeleteChatHistoryCallback: _chatsByInterlocutorId dict does not contains interlocutor from history trying to delete.");
                    return;
                }

                var chat = _chatsByInterlocutorId[interlocutorId];
                chat.IsHidden = true;
                chat.UnreadCount = 0;
                chat.MessagesCount = 0;

                _chatHistoryById.TryGetValue(chat.Id, out var chatHistory);
                if (chatHistory != null)
                {
                    chatHistory.Messages.Clear();
                }
            }
        }

        /// <summary>
        /// Confirms that the local player read a chat: the chat's unread counter goes to zero, and
        /// every loaded message sent by that friend is set to received. A missing chat summary is
        /// logged but does not stop the history update.
        /// </summary>
        private void ReadMessageCallback(EventArgs obj)
        {
            var args = (SocialMarkMessageReadEventArgs) obj;
            if (args.IsSuccess)
            {
                if (_chatsByInterlocutorId.ContainsKey(args.FriendId))
                {
                    var chat = _chatsByInterlocutorId[args.FriendId];
                    chat.UnreadCount = 0;
                }
                else
                {
                    InstanceBase<RemoteLogger>.Instance.LogMessage("social_data_error",
                        "ReadMessageCallback: _chatsByInterlocutorId dict does not contains chat for passed friend id.");
                }

                if (_chatHistoryById.ContainsKey(args.ChatId))
                {
                    var messages = _chatHistoryById[args.ChatId].Messages;
                    foreach (var message in messages)
                    {
                        if (message.FromPlayerId == args.FriendId)
                        {
                            message.MessageStatus = ChatMessage.Status.received;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks as received every loaded message not sent by args.PlayerId in the given chat.
        /// ReadMessageCallback instead selects messages sent by args.FriendId. Does nothing if that
        /// chat's history is not loaded.
        /// </summary>
        private void OnMessageRead(EventArgs obj)
        {
            var args = (SocialMessageReadEventArgs) obj;
            if (_chatHistoryById.ContainsKey(args.ChatId))
            {
                var messages = _chatHistoryById[args.ChatId].Messages;
                foreach (var message in messages)
                {
                    if (message.FromPlayerId != args.PlayerId)
                    {
                        message.MessageStatus = ChatMessage.Status.received;
                    }
                }
            }
        }

        /// <summary>
        /// Raised when another player removes the local player; it uses the same removal path as
        /// RemoveFriendCallback.
        /// </summary>
        private void OnRemovedFromFriends(EventArgs obj)
        {
            var args = (SocialPlayerInfoEventArgs) obj;
            RemoveFriend(args.PlayerInfo.PlayerId);
        }

        /// <summary>
        /// The other player refused the local player's invite, so only the outgoing id is dropped
        /// and no friend is added.
        /// </summary>
        private void OnInviteDeclined(EventArgs obj)
        {
            var args = (SocialPlayerInfoEventArgs) obj;
            _invitesOut.Remove(args.PlayerInfo.PlayerId);
        }

        /// <summary>
        /// The other player accepted; the friend is added only if an outgoing invite to them is
        /// still recorded.
        /// </summary>
        private void OnInviteAccepted(EventArgs obj)
        {
            var args = (SocialPlayerInfoEventArgs) obj;
            TryAddFriendFromInvitesOut(args.PlayerInfo);
        }

        /// <summary>
        /// Merges one page of history. Page 0 replaces everything loaded so far and resets the
        /// range to 0..0. Other pages are merged and the stored range is widened.
        /// </summary>
        private void GetChatHistoryCallback(EventArgs obj)
        {
            var args = (SocialChatHistoryEventArgs) obj;
            if (args.IsSuccess)
            {
                //Dictionary contains history
                if (_chatHistoryById.ContainsKey(args.ChatId))
                {
                    var chatHistory = _chatHistoryById[args.ChatId];

                    if (args.ChatHistory.InitialPageNumber == 0)
                    {
                        chatHistory.Messages.Clear();
                        chatHistory.Messages.AddRange(args.ChatHistory.Messages);
                        chatHistory.MinPageNumber = args.ChatHistory.InitialPageNumber;
                        chatHistory.MaxPageNumber = args.ChatHistory.InitialPageNumber;
                    }
                    else
                    {
                        //In case we've got page messages from the past
                        if (args.ChatHistory.InitialPageNumber > chatHistory.MaxPageNumber)
                        {
                            // A page number above the current maximum is treated as older messages
                            // and prepended. For example, with pages 0..0 loaded, page 1 goes to
                            // the front and the range becomes 0..1. A page number not above the
                            // maximum is appended at the end.
                            chatHistory.Messages.InsertRange(0, args.ChatHistory.Messages);
                        }
                        else
                        {
                            chatHistory.Messages.AddRange(args.ChatHistory.Messages);
                        }

                        chatHistory.MinPageNumber = Mathf.Min(args.ChatHistory.InitialPageNumber,
                            chatHistory.MinPageNumber);
                        chatHistory.MaxPageNumber = Mathf.Max(args.ChatHistory.InitialPageNumber,
                            chatHistory.MaxPageNumber);
                    }
                }
                else
                {
                    // For the first page of a chat, the received history object is stored as is,
                    // so later merges mutate that object.
                    _chatHistoryById.Add(args.ChatId, args.ChatHistory);
                }
            }
        }

        /// <summary>
        /// Incoming messages from another player and confirmed sends by the local player both go
        /// through AddMessage, which updates the counters, the chat summary and the history.
        /// </summary>
        private void OnMessageReceived(EventArgs obj)
        {
            var args = (SocialReceiveMessageEventArgs) obj;
            AddMessage(args.ChatId, args.ChatMessage, args.PlayerId);
        }

        private void SendMessageCallback(EventArgs obj)
        {
            var args = (SocialSendMessageEventArgs) obj;

            if (args.IsSuccess)
            {
                AddMessage(args.ChatId, args.ChatMessage, args.PlayerId);
            }
        }

        /// <summary>
        /// Each accepted id is handled on its own. Ids without a matching incoming invite are
        /// skipped silently.
        /// </summary>
        private void AcceptInviteBatchCallback(EventArgs obj)
        {
            var args = (SocialIdsListEventArgs) obj;
            if (args.IsSuccess)
                foreach (var playerId in args.Ids)
                {
                    TryAddFriendFromInvitesIn(playerId);
                }
        }

        /// <summary>
        /// Each declined id removes only the incoming invite and never touches friends or outgoing
        /// invites.
        /// </summary>
        private void DeclineInviteBatchCallback(EventArgs obj)
        {
            var args = (SocialIdsListEventArgs) obj;
            if (args.IsSuccess)
                foreach (var playerId in args.Ids)
                {
                    TryRemoveInvite(playerId);
                }
        }

        private void RemoveFromBlacklistCallback(EventArgs obj)
        {
            var args = (SocialCallbackEventArgs) obj;
            if (args.IsSuccess)
            {
                // List.Remove returns false for an id that is not present, so removing an unknown
                // id is harmless.
                _blackList.Remove(args.PlayerId);
            }
        }

        private void AddToBlacklistCallback(EventArgs obj)
        {
            var args = (SocialCallbackEventArgs) obj;

            if (args.IsSuccess && !_blackList.Contains(args.PlayerId))
            {
                _blackList.Add(args.PlayerId);
            }
        }

        /// <summary>
        /// Removal after the local player's own request, as opposed to OnRemovedFromFriends, which
        /// handles removal by the other player.
        /// </summary>
        private void RemoveFriendCallback(EventArgs obj)
        {
            var args = (SocialCallbackEventArgs) obj;

            if (args.IsSuccess)
            {
                RemoveFriend(args.PlayerId);
            }
        }

        /// <summary>
        /// Adds a Received invite unless the event has no player or an entry already matches it.
        /// The match compares the PlayerInfo objects with ==, not PlayerId as other handlers here
        /// do.
        /// </summary>
        private void OnInviteReceived(EventArgs obj)
        {
            var args = (SocialPlayerInfoEventArgs) obj;
            var playerInfo = args.PlayerInfo;

            var invite = _invitesIn.Find(a => a.PlayerInfo == playerInfo);

            if (playerInfo != null && invite == null)
            {
                _invitesIn.Add(new SocialInviteInfo(playerInfo, SocialInviteInfo.InviteState.Received));
            }
        }

        /// <summary>
        /// The id is appended without a duplicate check, so sending twice to one player stores the
        /// id twice. TryAddFriendFromInvitesOut removes only one occurrence.
        /// </summary>
        private void SendInviteCallback(EventArgs obj)
        {
            var args = (SocialCallbackEventArgs) obj;

            if (args.IsSuccess)
            {
                _invitesOut.Add(args.PlayerId);
            }
        }

        /// <summary>
        /// Adds the friend only if an incoming invite from that player is still listed.
        /// </summary>
        private void AcceptInviteCallback(EventArgs obj)
        {
            var args = (SocialCallbackEventArgs) obj;
            if (args.IsSuccess)
            {
                TryAddFriendFromInvitesIn(args.PlayerId);
            }
        }

        private void DeclineInviteCallback(EventArgs obj)
        {
            var args = (SocialCallbackEventArgs) obj;
            if (args.IsSuccess)
            {
                TryRemoveInvite(args.PlayerId);
            }
        }

        /// <summary>
        /// Used when the server adds a friend directly, with no invite step. The list and the
        /// dictionary are checked separately, so a player missing from one collection is still
        /// added to it.
        /// </summary>
        private void OnFriendAdded(EventArgs obj)
        {
            var args = (SocialPlayerInfoEventArgs) obj;
            var friend = _friends.Find(a => a.PlayerId == args.PlayerInfo.PlayerId);

            bool contains = friend != null;

            if (!contains)
            {
                _friends.Add(args.PlayerInfo);
            }

            if (!_friendsById.ContainsKey(args.PlayerInfo.PlayerId))
                _friendsById.Add(args.PlayerInfo.PlayerId, args.PlayerInfo);
        }

        /// <summary>
        /// A successful full snapshot replaces friends, incoming invites, outgoing invites and
        /// chats. Chat histories, the blacklist, table-invite statuses, friend groups and VK
        /// friends are left as they were.
        /// </summary>
        private void GetSocialInfoCallback(EventArgs obj)
        {
            var args = (SocialFullInfoEventArgs) obj;
            if (args.IsSuccess)
            {
                _friendsById.Clear();
                _invitesIn.Clear();
                _friends.Clear();
                _chatsByInterlocutorId.Clear();
                _chats.Clear();

                var fullInfo = args.FullInfo;
                foreach (var friend in fullInfo.Friends)
                {
                    // When a duplicate friend id appears in the snapshot, the first entry is kept
                    // and the duplicate is logged and skipped in both collections.
                    if (!_friendsById.ContainsKey(friend.PlayerId))
                    {
                        _friendsById.Add(friend.PlayerId, friend);
                        _friends.Add(friend);
                    }
                    else
                    {
                        InstanceBase<RemoteLogger>.Instance.LogMessage("social_data_error",
                            "GetSocialInfoCallback: attempt to add already existing friend to dict.");
                    }
                }

                foreach (var inInvite in fullInfo.InvitesIn)
                {
                    _invitesIn.Add(inInvite);
                }

                // Outgoing invites arrive as player objects but are stored only as their ids.
                _invitesOut = fullInfo.InvitesOut.Select(player => player.PlayerId).ToList();

                // The snapshot's own list becomes _chats, so it is shared with the event args
                // rather than copied.
                _chats = fullInfo.Chats;
                foreach (var chat in _chats)
                {
                    // A second chat with the same interlocutor stays in _chats but is missing from
                    // the dictionary, and only the error log records it.
                    if (!_chatsByInterlocutorId.ContainsKey(chat.PlayerId))
                    {
                        _chatsByInterlocutorId.Add(chat.PlayerId, chat);
                    }
                    else
                    {
                        InstanceBase<RemoteLogger>.Instance.LogMessage("social_data_error",
                            "GetSocialInfoCallback: attempt to add chat with  friend already existing in dictionary.");
                    }
                }
            }
        }

        /// <summary>
        /// Moves a player from incoming invites to friends. The dictionary and list are checked
        /// separately so neither gets a duplicate. Any outgoing invite to the same player is
        /// dropped as well, since both sides had invited each other.
        /// </summary>
        private void TryAddFriendFromInvitesIn(string playerId)
        {
            var inInvite = _invitesIn.Find(a => a.PlayerInfo.PlayerId == playerId);
            if (inInvite != null)
            {
                if (!_friendsById.ContainsKey(inInvite.PlayerInfo.PlayerId))
                {
                    _friendsById.Add(inInvite.PlayerInfo.PlayerId, inInvite.PlayerInfo);
                }

                bool contains = _friends.Find(a => a.PlayerId == playerId) != null;

                if (!contains)
                {
                    _friends.Add(inInvite.PlayerInfo);
                }

                _invitesIn.Remove(inInvite);
                _invitesOut.Remove(playerId);
            }
        }

        /// <summary>
        /// Counterpart for an outgoing invite that was accepted. The player object from the event,
        /// not a stored one, becomes the friend. Find returns the stored id string or null, so a
        /// null result means no outgoing invite was recorded and nothing changes.
        /// </summary>
        private void TryAddFriendFromInvitesOut(SocialPlayerInfo playerInfo)
        {
            var outInvite = _invitesOut.Find(a => a == playerInfo.PlayerId);
            if (outInvite != null)
            {
                if (!_friendsById.ContainsKey(playerInfo.PlayerId))
                {
                    _friendsById.Add(playerInfo.PlayerId, playerInfo);
                }

                bool contains = _friends.Find(a => a.PlayerId == playerInfo.PlayerId) != null;

                if (!contains)
                {
                    _friends.Add(playerInfo);
                }

                _invitesOut.Remove(outInvite);

                // A pending incoming invite from the same player is also removed so they are not
                // listed as both friend and invite.
                var onInInvite = _invitesIn.Find(a => a.PlayerInfo.PlayerId == playerInfo.PlayerId);
                if (onInInvite != null)
                {
                    _invitesIn.Remove(onInInvite);
                }
            }
        }

        /// <summary>
        /// Safe for unknown ids: Dictionary.Remove returns false, and List.Remove with the null
        /// result of Find returns false without removing anything.
        /// </summary>
        private void RemoveFriend(string friendId)
        {
            _friendsById.Remove(friendId);

            var friend = _friends.Find(a => a.PlayerId == friendId);
            _friends.Remove(friend);
        }

        /// <summary>
        /// Removes only the first incoming invite from that player.
        /// </summary>
        private void TryRemoveInvite(string playerId)
        {
            var invite = _invitesIn.Find(a => a.PlayerInfo.PlayerId == playerId);

            if (invite != null)
            {
                _invitesIn.Remove(invite);
            }
        }

        /// <summary>
        /// Updates, in order, the friend's message counter, the chat summary and the chat history.
        /// interlocutorId is the other player in the chat, whoever sent the message.
        /// </summary>
        private void AddMessage(string chatId, ChatMessage chatMessage, string interlocutorId)
        {
            _chatsByInterlocutorId.TryGetValue(interlocutorId, out var chat);
            _friendsById.TryGetValue(interlocutorId, out var player);

            // A message with a non-friend is still recorded in chats and history; only the friend
            // counter is skipped and the case is logged.
            if (player != null)
            {
                player.MessagesCount++;
            }
            else
            {
                InstanceBase<RemoteLogger>.Instance.LogMessage("social_data_error",
                    "AddMessage: attempt to add message with player, who is no friend.");
            }

            if (chat != null)
            {
                // A chat hidden by DeleteChatHistoryCallback becomes visible again. The unread
                // counter grows only for messages sent by someone other than the local player.
                chat.IsHidden = false;
                chat.LastMessage = chatMessage;
                chat.MessagesCount++;
                if (chatMessage.FromPlayerId != PlayerDataStorage.PlayerId)
                    chat.UnreadCount++;
            }
            else
            {
                // With no chat yet, a new summary is created and added to both the list and the
                // dictionary. Its unread count is 1 for a message from the other player and 0 for
                // the local player's own message.
                int unreadCount = chatMessage.FromPlayerId != PlayerDataStorage.PlayerId ? 1 : 0;
                var chatInfo = new ChatBaseInfo(chatId, 1, unreadCount, false, false,
                    chatMessage, interlocutorId);
                _chats.Add(chatInfo);
                _chatsByInterlocutorId.Add(interlocutorId, chatInfo);
            }

            AddChatHistory(chatId, chatMessage, interlocutorId);
        }

        /// <summary>
        /// Appends to an existing history or starts a new one holding just this message, with the
        /// local player and the interlocutor as participants.
        /// </summary>
        private void AddChatHistory(string chatId, ChatMessage message, string interlocutorId)
        {
            if (_chatHistoryById.ContainsKey(chatId))
            {
                var history = _chatHistoryById[chatId];
                history.Messages.Add(message);

                int pagesCount = Mathf.CeilToInt(history.Messages.Count / 100);
                history.MaxPageNumber = pagesCount;
            }
            else
            {
                const int pageNumber = 1;
                var participantsIds = new List<string>();
                participantsIds.Add(interlocutorId);
                participantsIds.Add(PlayerDataStorage.PlayerId);
                var messages = new List<ChatMessage> {message};
                const int minPageNumber = 0;
                const int maxPageNumber = 1;
                var chatHistory = new SocialChatHistory(pageNumber, participantsIds, messages, minPageNumber,
                    maxPageNumber);

                chatHistory.MaxPageNumber = 0;
                _chatHistoryById.Add(chatId, chatHistory);
            }
        }

        /// <summary>
        /// Stores the outcome of a table invite for one player after SocialTools converts it,
        /// overwriting any earlier status.
        /// </summary>
        private void OnGetRoomInviteAnswer(EventArgs obj)
        {
            var args = (SocialRoomInviteResultEventArgs) obj;
            InviteToTableStatus inviteStatus = SocialTools.RoomInviteResultToInviteStatus(args.Result);
            if (_inviteToTableStatusByPlayerId.ContainsKey(args.PlayerId))
            {
                _inviteToTableStatusByPlayerId[args.PlayerId] = inviteStatus;
            }
            else
            {
                _inviteToTableStatusByPlayerId.Add(args.PlayerId, inviteStatus);
            }
        }

        /// <summary>
        /// Marks every listed player as Sent, replacing any earlier answer, such as a previous
        /// decline, for that player.
        /// </summary>
        private void RoomInviteCallback(EventArgs obj)
        {
            var args = (SocialRoomInviteCallbackEventArgs) obj;
            InviteToTableStatus inviteStatus = InviteToTableStatus.Sent;
            foreach (var playerId in args.PlayerIds)
            {
                if (_inviteToTableStatusByPlayerId.ContainsKey(playerId))
                {
                    _inviteToTableStatusByPlayerId[playerId] = inviteStatus;
                }
                else
                {
                    _inviteToTableStatusByPlayerId.Add(playerId, inviteStatus);
                }
            }
        }

        /// <summary>
        /// Applies a bulk status list from the server, converted to the client enum. Players not in
        /// the list keep their current status.
        /// </summary>
        private void OnGetRoomInvitesStatus(EventArgs obj)
        {
            var args = (SocialRoomInvitesStatusEventArgs) obj;
            foreach (var invite in args.Invites)
            {
                InviteToTableStatus inviteStatus = SocialTools.RoomInviteStatusServerFormatToClient(invite.Status);
                if (_inviteToTableStatusByPlayerId.ContainsKey(invite.PlayerId))
                {
                    _inviteToTableStatusByPlayerId[invite.PlayerId] = inviteStatus;
                }
                else
                {
                    _inviteToTableStatusByPlayerId.Add(invite.PlayerId, inviteStatus);
                }
            }
        }

        /// <summary>
        /// Groups are accepted only for the room the local player is currently in, and a null
        /// payload keeps the previous groups.
        /// </summary>
        private void OnFriendsGroupsUpdated(EventArgs obj)
        {
            var args = (SocialFriendGroupsEventArgs) obj;
            if (PlayerDataStorage.CurrentRoom != null)
                if (PlayerDataStorage.CurrentRoom.Id == args.RoomId)
                    if (args.GroupsByPlayerId != null)
                        _friendsGroupsByPlayerId = args.GroupsByPlayerId;
        }

        /// <summary>
        /// Changes the shared room object in PlayerDataStorage, not state held here, and only when
        /// the event is for the current room.
        /// </summary>
        private void OnRoomMadePublic(EventArgs obj)
        {
            var args = (SocialMakeRoomPublicEventArgs) obj;
            if (PlayerDataStorage.CurrentRoom != null)
                if (args.RoomId == PlayerDataStorage.CurrentRoom.Id)
                    PlayerDataStorage.CurrentRoom.IsPrivate = false;
        }
    }
}
