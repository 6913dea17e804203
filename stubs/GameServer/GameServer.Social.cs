// Stand-in for the game server: friends, invites, chat, room invites, referral codes, leaderboards, profiles, reports and notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        private const int ChatPageSize = 100;

        /// <summary>The notification type of a referral code taken (the client's ReferralNofitications.Key).</summary>
        public const string ReferralNotification = "Referral";

        /// <summary>The address the running server listens at (another client, such as a second player, connects there).</summary>
        public static System.Net.IPAddress Address { get { return _running == null ? null : ((System.Net.IPEndPoint)_running._listener.LocalEndpoint).Address; } }

        /// <summary>
        /// A push message sent to a device by its FCM token (a friend request, a chat message, a table invite), as the push
        /// service gets it; a host hands it to the device (Firebase.Messaging.FirebaseMessaging.Deliver on tapping it).
        /// </summary>
        public static event Action<string, Dictionary<string, string>> PushSent;

        private static void Push(ServerAccount to, Dictionary<string, string> data)
        {
            if (!string.IsNullOrEmpty(to.FcmToken)) PushSent?.Invoke(to.FcmToken, data);
        }

        private void AddSocialHandlers()
        {
            OnSignedIn(MessageType.GetSocialInfo, (s, m) => s.Send(MessageType.GetSocialInfo, new JObject { { "mid", Mid(s.Account) }, { "success", true }, { "social", SocialInfo(s.Account) } }));
            OnSignedIn(MessageType.GetMutationId, (s, m) => s.Send(MessageType.GetMutationId, new JObject { { "mid", Mid(s.Account) }, { "success", true } }));
            OnSignedIn(MessageType.SendInvite, (s, m) => FriendRequest(s, MessageType.SendInvite, (string)m["To"], SendInvite));
            OnSignedIn(MessageType.CancelInvite, (s, m) => FriendRequest(s, MessageType.CancelInvite, (string)m["To"], CancelInvite));
            OnSignedIn(MessageType.AcceptInvite, (s, m) => FriendRequest(s, MessageType.AcceptInvite, (string)m["From"], AcceptInvite));
            OnSignedIn(MessageType.DeclineInvite, (s, m) => FriendRequest(s, MessageType.DeclineInvite, (string)m["From"], DeclineInvite));
            OnSignedIn(MessageType.RemoveFriend, (s, m) => FriendRequest(s, MessageType.RemoveFriend, (string)m["FriendId"], RemoveFriend));
            OnSignedIn(MessageType.AcceptInviteBatch, (s, m) => InviteBatch(s, m, MessageType.AcceptInviteBatch, AcceptInvite));
            OnSignedIn(MessageType.DeclineInviteBatch, (s, m) => InviteBatch(s, m, MessageType.DeclineInviteBatch, DeclineInvite));
            OnSignedIn(MessageType.AddToBlacklist, (s, m) => FriendRequest(s, null, (string)m["FriendId"], AddToBlacklist));
            OnSignedIn(MessageType.RemoveFromBlacklist, (s, m) => FriendRequest(s, null, (string)m["FriendId"], (me, other) => { Changed(me); return me.Blacklist.Remove(other.Id) ? null : "not_in_blacklist"; }));
            OnSignedIn(MessageType.GetPlayerInfo, GetPlayerInfo);
            OnSignedIn(MessageType.GetKnownPlayersStatus, GetKnownPlayersStatus);
            OnSignedIn(MessageType.FindByReferralCode, (s, m) => s.Send(MessageType.FindByReferralCode, new JObject
            {
                { "success", true }, { "playerIds", new JArray(_state.Accounts.Values.Where(a => a.ReferralCode == (string)m["code"]).Select(a => a.Id)) }
            }));
            OnSignedIn(MessageType.ReferralCode, ReferralCode);
            OnSignedIn(MessageType.AddInvitedProviderId, (s, m) => s.Account.InvitedProviderIds.Add(Tuple.Create((string)m["provider"], (string)m["id"])));

            OnSignedIn(MessageType.SendMessage, SendChatMessage);
            OnSignedIn(MessageType.EditMessage, (s, m) => ChangeChatMessage(s, m, (chat, message) => message.Text = ChatText(m)));
            OnSignedIn(MessageType.DeleteMessage, (s, m) => ChangeChatMessage(s, m, (chat, message) => chat.Messages.Remove(message)));
            OnSignedIn(MessageType.MarkReadMessage, MarkReadMessage);
            OnSignedIn(MessageType.ChatHistory, ChatHistory);
            OnSignedIn(MessageType.DeleteChatHistory, DeleteChatHistory);

            OnSignedIn(MessageType.RoomInvite, (s, m) => InviteToRoom(s, new[] { (string)m["PlayerId"] }));
            OnSignedIn(MessageType.RoomInviteAllAvailable, (s, m) => InviteToRoom(s, s.Account.Friends.Where(id => IsAvailable(id)).ToArray()));
            OnSignedIn(MessageType.RoomInviteResult, RoomInviteResult);
            OnSignedIn(MessageType.RoomInvitesStatus, RoomInvitesStatus);

            OnSignedIn(MessageType.GetLeaderboard, GetLeaderboard);
            OnSignedIn(MessageType.GetLadderLeaderboard, GetLadderLeaderboard);
            OnSignedIn(MessageType.GetPlayerProfile, GetPlayerProfile);
            OnSignedIn(MessageType.Abuse, SendAbuse);
            OnSignedIn(MessageType.IsAbused, IsAbused);

            OnSignedIn(MessageType.GetNotifications, (s, m) => SendNotifications(s.Account));
            OnSignedIn(MessageType.RemoveNotification, (s, m) => s.Send(MessageType.RemoveNotification, new JObject { { "success", s.Account.Notifications.RemoveAll(n => n.Id == (string)m["Id"]) > 0 } }));
        }

        /// <summary>Sends the player, when online, all the notifications the server keeps for him (PlayerNotifications).</summary>
        private static void SendNotifications(ServerAccount account)
        {
            account.Session?.Send(MessageType.PlayerNotificationsReceived, new JObject
            {
                { "Notifications", new JArray(account.Notifications.Select(n => new JObject { { "noteId", n.Id }, { "type", n.Type }, { "created", n.Created }, { "data", n.Data ?? new JObject() } })) }
            });
        }

        /// <summary>Adds a notification for the player and sends him his notifications.</summary>
        private void Notify(ServerAccount account, string type, JObject data)
        {
            account.Notifications.Add(new ServerNotification { Id = _state.NextId(), Type = type, Created = GameServerState.Now, Data = data });
            SendNotifications(account);
        }

        private static string Mid(ServerAccount account) { return account.Mid.ToString(); }

        private static void Changed(ServerAccount account) { account.Mid++; }

        private ServerAccount Find(string id)
        {
            ServerAccount account;
            return id != null && _state.Accounts.TryGetValue(id, out account) ? account : null;
        }

        private static string Status(ServerAccount account)
        {
            return !account.IsOnline ? "offline" : account.Room?.Table != null ? "game" : "online";
        }

        private bool IsAvailable(string id)
        {
            var account = Find(id);
            return account != null && account.IsOnline && account.Room == null;
        }

        private JObject PlayerInfo(ServerAccount account, ServerAccount viewer)
        {
            var chat = viewer == null ? null : FindChat(viewer.Id, account.Id);
            var info = new JObject
            {
                { "id", account.Id }, { "time", chat?.Messages.LastOrDefault()?.Time ?? 0 },
                { "messages", chat == null ? 0 : chat.Messages.Count(m => m.From == account.Id && !m.IsRead) },
                { "status", Status(account) }, { "vip", false }, { "avatars", new JObject() }, { "selectedItems", SelectedItems(account) },
                { "league", LeagueName(_state.LeagueIndex(account.Chips)) }
            };
            if (account.Name != null) info["name"] = account.Name;
            return info;
        }

        private JObject SocialInfo(ServerAccount account)
        {
            Func<IEnumerable<string>, JArray> infos = ids => new JArray(ids.Select(Find).Where(a => a != null).Select(a => PlayerInfo(a, account)));
            var chats = new JObject();
            foreach (var chat in _state.Chats.Values.Where(c => c.Users.Contains(account.Id)))
            {
                var other = chat.Users.First(u => u != account.Id);
                var visible = chat.HiddenFor.Contains(account.Id) ? new List<ServerChatMessage>() : chat.Messages;
                var entry = new JObject
                {
                    { "id", chat.Id }, { "messages", visible.Count }, { "unread", visible.Count(m => m.From != account.Id && !m.IsRead) },
                    { "isBlocked", account.Blacklist.Contains(other) }, { "hidden", chat.HiddenFor.Contains(account.Id) },
                    { "lastMessage", visible.Count > 0 ? ChatMessageJson(visible[visible.Count - 1]) : new JObject() }
                };
                chats[other] = entry;
            }
            return new JObject
            {
                { "friends", infos(account.Friends) },
                { "invites", new JObject { { "in", infos(account.InvitesIn) }, { "out", infos(account.InvitesOut) } } },
                { "blacklist", infos(account.Blacklist) },
                { "chats", chats }
            };
        }

        /// <summary>
        /// A friends request about another player: the change returns null on success or an error code; the player
        /// gets the reply named (if any), and the other, when the change is his business, the matching Evt message.
        /// </summary>
        private void FriendRequest(Session session, string reply, string otherId, Func<ServerAccount, ServerAccount, string> change)
        {
            var me = session.Account;
            var other = Find(otherId);
            string error = other == null ? "not_found" : other == me ? "self" : change(me, other);
            if (reply != null)
            {
                var body = new JObject { { "mid", Mid(me) }, { "success", error == null }, { "playerId", otherId ?? string.Empty } };
                if (error != null) body["error"] = error;
                session.Send(reply, body);
            }
        }

        private void TellOther(ServerAccount other, string evt, ServerAccount me)
        {
            other.Session?.Send(evt, new JObject { { "mid", Mid(other) }, { "PlayerId", me.Id }, { "Info", PlayerInfo(me, other) } });
        }

        private string SendInvite(ServerAccount me, ServerAccount other)
        {
            if (me.Friends.Contains(other.Id)) return "already_friends";
            if (other.Blacklist.Contains(me.Id) || me.Blacklist.Contains(other.Id)) return "blacklisted";
            if (me.InvitesIn.Contains(other.Id)) return AcceptInvite(me, other);
            if (me.InvitesOut.Contains(other.Id)) return "already_sent";
            me.InvitesOut.Add(other.Id);
            other.InvitesIn.Add(me.Id);
            Changed(me);
            Changed(other);
            TellOther(other, MessageType.EvtInvite, me);
            Push(other, new Dictionary<string, string> { { "type", "invite" }, { "playerId", me.Id } });
            return null;
        }

        private string CancelInvite(ServerAccount me, ServerAccount other)
        {
            if (!me.InvitesOut.Remove(other.Id)) return "not_found";
            other.InvitesIn.Remove(me.Id);
            Changed(me);
            Changed(other);
            TellOther(other, MessageType.EvtInviteCancelled, me);
            return null;
        }

        private string AcceptInvite(ServerAccount me, ServerAccount other)
        {
            if (!me.InvitesIn.Remove(other.Id)) return "not_found";
            other.InvitesOut.Remove(me.Id);
            if (!me.Friends.Contains(other.Id)) me.Friends.Add(other.Id);
            if (!other.Friends.Contains(me.Id)) other.Friends.Add(me.Id);
            Changed(me);
            Changed(other);
            TellOther(other, MessageType.EvtAcceptInvite, me);
            return null;
        }

        private string DeclineInvite(ServerAccount me, ServerAccount other)
        {
            if (!me.InvitesIn.Remove(other.Id)) return "not_found";
            other.InvitesOut.Remove(me.Id);
            Changed(me);
            Changed(other);
            TellOther(other, MessageType.EvtDeclineInvite, me);
            return null;
        }

        private string RemoveFriend(ServerAccount me, ServerAccount other)
        {
            if (!me.Friends.Remove(other.Id)) return "not_found";
            other.Friends.Remove(me.Id);
            Changed(me);
            Changed(other);
            TellOther(other, MessageType.EvtRemoveFriend, me);
            return null;
        }

        private string AddToBlacklist(ServerAccount me, ServerAccount other)
        {
            if (me.Friends.Contains(other.Id)) RemoveFriend(me, other);
            if (me.InvitesIn.Contains(other.Id)) DeclineInvite(me, other);
            if (me.InvitesOut.Contains(other.Id)) CancelInvite(me, other);
            if (!me.Blacklist.Contains(other.Id)) me.Blacklist.Add(other.Id);
            Changed(me);
            return null;
        }

        private void InviteBatch(Session session, JObject message, string reply, Func<ServerAccount, ServerAccount, string> change)
        {
            var me = session.Account;
            JArray ids;
            try { ids = JArray.Parse((string)message["FromIds"] ?? "[]"); }
            catch (JsonException) { ids = new JArray(); }
            var done = ids.Select(id => Find((string)id)).Where(other => other != null && other != me && change(me, other) == null).Select(other => other.Id).ToList();
            session.Send(reply, new JObject { { "mid", Mid(me) }, { "success", true }, { "playerIds", new JArray(done) } });
        }

        private void GetPlayerInfo(Session session, JObject message)
        {
            var other = Find((string)message["PlayerId"]);
            var body = new JObject { { "mid", Mid(session.Account) }, { "success", other != null }, { "playerId", (string)message["PlayerId"] ?? string.Empty } };
            if (other != null) body["info"] = PlayerInfo(other, session.Account);
            session.Send(MessageType.GetPlayerInfo, body);
        }

        private void GetKnownPlayersStatus(Session session, JObject message)
        {
            var me = session.Account;
            var known = me.Friends.Concat(me.InvitesIn).Concat(me.InvitesOut).Distinct().Select(Find).Where(a => a != null);
            session.Send(MessageType.GetKnownPlayersStatus, new JObject
            {
                { "success", true }, { "statuses", new JArray(known.Select(a => new JObject { { "id", a.Id }, { "status", Status(a) } })) }
            });
        }

        /// <summary>
        /// Takes another player's referral code once (never one's own); with addToFriends the two become friends. Both are
        /// credited their referral chips (the referrer up to the configs' maxRewards referrals) and get a "Referral" notice
        /// with them, which their clients add when the notice is taken: "MasterAdded" (the referrer's id) for the player,
        /// "SlaveAdded" (his referrals' count) for the referrer.
        /// </summary>
        private void ReferralCode(Session session, JObject message)
        {
            var me = session.Account;
            var code = (string)message["code"];
            var master = _state.Accounts.Values.FirstOrDefault(a => a.ReferralCode == code);
            string error = master == null ? "not_found" : master == me ? "own_code" : me.ReferralMaster != null ? "already_used" : null;
            if (error == null)
            {
                me.ReferralMaster = master.Id;
                master.Referrals.Add(me.Id);
                me.Chips += _state.ReferralSlaveChips;
                Notify(me, ReferralNotification, new JObject { { "info", "MasterAdded" }, { "id", master.Id }, { "reward", new JObject { { "chips", _state.ReferralSlaveChips } } } });
                var slaveAdded = new JObject { { "info", "SlaveAdded" }, { "slaves", master.Referrals.Count } };
                if (master.Referrals.Count <= _state.ReferralMaxRewards)
                {
                    master.Chips += _state.ReferralMasterChips;
                    slaveAdded["reward"] = new JObject { { "chips", _state.ReferralMasterChips } };
                }
                Notify(master, ReferralNotification, slaveAdded);
                if (IsTrue(message["addToFriends"]) && !me.Friends.Contains(master.Id))
                {
                    me.Friends.Add(master.Id);
                    master.Friends.Add(me.Id);
                    me.InvitesIn.Remove(master.Id);
                    me.InvitesOut.Remove(master.Id);
                    master.InvitesIn.Remove(me.Id);
                    master.InvitesOut.Remove(me.Id);
                    Changed(me);
                    Changed(master);
                    TellOther(master, MessageType.EvtAddFriendForce, me);
                }
            }
            var body = new JObject { { "success", error == null } };
            if (error != null) body["error"] = error;
            session.Send(MessageType.ReferralCode, body);
        }

        /// <summary>The referral rewards, as the configs' "Referral" entry names them.</summary>
        private JArray ReferralConfig()
        {
            return new JArray(new JObject
            {
                { "maxRewards", _state.ReferralMaxRewards },
                { "rewards", new JObject { { "slave", new JObject { { "chips", _state.ReferralSlaveChips } } }, { "master", new JObject { { "chips", _state.ReferralMasterChips } } } } }
            });
        }

        private static bool IsTrue(JToken value)
        {
            var text = ((string)value ?? string.Empty).Trim();
            return text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1";
        }

        // Chat.

        private ServerChat FindChat(string a, string b)
        {
            ServerChat chat;
            return _state.Chats.TryGetValue(ChatId(a, b), out chat) ? chat : null;
        }

        private static string ChatId(string a, string b) { return string.CompareOrdinal(a, b) < 0 ? a + "_" + b : b + "_" + a; }

        private static string ChatText(JObject message)
        {
            try { return (string)JObject.Parse((string)message["Message"] ?? string.Empty)["text"] ?? string.Empty; }
            catch (JsonException) { return string.Empty; }
        }

        private static JObject ChatMessageJson(ServerChatMessage message)
        {
            return new JObject
            {
                { "id", message.Id }, { "from", message.From }, { "time", message.Time }, { "status", message.IsRead ? "received" : "sended" },
                { "body", new JObject { { "text", message.Text } } }
            };
        }

        /// <summary>A message to a friend (not to a player who blacklisted the sender): to the sender as SendMessage, to the friend as EvtMessage.</summary>
        private void SendChatMessage(Session session, JObject message)
        {
            var me = session.Account;
            var friendId = (string)message["FriendId"];
            var friend = Find(friendId);
            if (friend == null || !me.Friends.Contains(friend.Id) || friend.Blacklist.Contains(me.Id))
            {
                session.Send(MessageType.SendMessage, new JObject { { "mid", Mid(me) }, { "success", false }, { "friendId", friendId ?? string.Empty } });
                return;
            }
            var chatId = ChatId(me.Id, friend.Id);
            ServerChat chat;
            if (!_state.Chats.TryGetValue(chatId, out chat))
            {
                chat = new ServerChat { Id = chatId, Users = new[] { me.Id, friend.Id } };
                _state.Chats.Add(chatId, chat);
            }
            chat.HiddenFor.Clear();
            var sent = new ServerChatMessage { Id = _state.NextId(), From = me.Id, Time = GameServerState.Now, Text = ChatText(message) };
            chat.Messages.Add(sent);
            Changed(me);
            Changed(friend);
            session.Send(MessageType.SendMessage, new JObject
            {
                { "mid", Mid(me) }, { "success", true }, { "friendId", friend.Id }, { "chatId", chatId }, { "message", ChatMessageJson(sent) }
            });
            friend.Session?.Send(MessageType.EvtMessage, new JObject
            {
                { "mid", Mid(friend) }, { "playerId", me.Id }, { "chatId", chatId }, { "message", ChatMessageJson(sent) }, { "info", PlayerInfo(me, friend) }
            });
            Push(friend, new Dictionary<string, string> { { "type", "chatMessage" }, { "playerId", me.Id } });
        }

        /// <summary>Edits or deletes one's own message (no reply: the client learns of it through its mutation id).</summary>
        private void ChangeChatMessage(Session session, JObject message, Action<ServerChat, ServerChatMessage> change)
        {
            ServerChat chat;
            if (!_state.Chats.TryGetValue((string)message["ChatId"] ?? string.Empty, out chat) || !chat.Users.Contains(session.Account.Id)) return;
            var target = chat.Messages.FirstOrDefault(m => m.Id == (string)message["MessageId"] && m.From == session.Account.Id);
            if (target == null) return;
            change(chat, target);
            foreach (var user in chat.Users) Changed(Find(user));
        }

        /// <summary>Marks the other player's messages up to this one read.</summary>
        private void MarkReadMessage(Session session, JObject message)
        {
            var me = session.Account;
            var chatId = (string)message["ChatId"] ?? string.Empty;
            var messageId = (string)message["MessageId"] ?? string.Empty;
            ServerChat chat;
            bool success = _state.Chats.TryGetValue(chatId, out chat) && chat.Users.Contains(me.Id);
            var index = success ? chat.Messages.FindIndex(m => m.Id == messageId) : -1;
            success = index >= 0;
            string otherId = success ? chat.Users.First(u => u != me.Id) : string.Empty;
            if (success)
            {
                foreach (var read in chat.Messages.Take(index + 1).Where(m => m.From != me.Id)) read.IsRead = true;
                Changed(me);
            }
            session.Send(MessageType.MarkReadMessage, new JObject { { "mid", Mid(me) }, { "success", success }, { "playerId", otherId }, { "chatId", chatId }, { "messageId", messageId } });
            var other = success ? Find(otherId) : null;
            if (other == null) return;
            Changed(other);
            other.Session?.Send(MessageType.EvtMarkReadMessage, new JObject
            {
                { "mid", Mid(other) }, { "playerId", me.Id }, { "chatId", chatId }, { "messageId", messageId }, { "playerInfo", PlayerInfo(me, other) }
            });
        }

        /// <summary>One page of a chat, page 0 holding the newest ChatPageSize messages.</summary>
        private void ChatHistory(Session session, JObject message)
        {
            var me = session.Account;
            var chatId = (string)message["ChatId"] ?? string.Empty;
            int page;
            int.TryParse((string)message["Page"], out page);
            ServerChat chat;
            if (!_state.Chats.TryGetValue(chatId, out chat) || !chat.Users.Contains(me.Id))
            {
                session.Send(MessageType.ChatHistory, new JObject { { "mid", Mid(me) }, { "success", false }, { "chatId", chatId }, { "error", "not_found" } });
                return;
            }
            var visible = chat.HiddenFor.Contains(me.Id) ? new List<ServerChatMessage>() : chat.Messages;
            int end = Math.Max(0, visible.Count - Math.Max(0, page) * ChatPageSize);
            int start = Math.Max(0, end - ChatPageSize);
            session.Send(MessageType.ChatHistory, new JObject
            {
                { "mid", Mid(me) }, { "success", true }, { "chatId", chatId },
                { "chat", new JObject
                    {
                        { "totalMessages", visible.Count }, { "users", new JArray(chat.Users) },
                        { "messages", new JArray(visible.Skip(start).Take(end - start).Select(ChatMessageJson)) },
                        { "page", page }, { "pages", (visible.Count + ChatPageSize - 1) / ChatPageSize }
                    }
                }
            });
        }

        private void DeleteChatHistory(Session session, JObject message)
        {
            var me = session.Account;
            var chatId = (string)message["ChatId"] ?? string.Empty;
            ServerChat chat;
            bool success = _state.Chats.TryGetValue(chatId, out chat) && chat.Users.Contains(me.Id);
            if (success)
            {
                chat.HiddenFor.Add(me.Id);
                Changed(me);
            }
            session.Send(MessageType.DeleteChatHistory, new JObject { { "mid", Mid(me) }, { "success", success }, { "chatId", chatId }, { "playerIds", new JArray(success ? chat.Users : new string[0]) } });
        }

        // Room invitations.

        /// <summary>Invites friends to the room the player sits in; each online friend outside a room gets RoomInvite.</summary>
        private void InviteToRoom(Session session, string[] playerIds)
        {
            var me = session.Account;
            var room = me.Room;
            var invited = new List<string>();
            if (room != null && room.Table == null)
            {
                foreach (var friend in playerIds.Where(id => me.Friends.Contains(id) && IsAvailable(id)).Select(Find))
                {
                    var status = friend.Chips < room.Bet ? "bet" : "invite";
                    room.Invites[friend.Id] = Tuple.Create(status, GameServerState.Now);
                    invited.Add(friend.Id);
                    if (status != "invite") continue;
                    var invite = new JObject { { "from", me.Id }, { "room", RoomJson(room) }, { "status", status }, { "chips", room.Bet } };
                    friend.Session.Send(MessageType.RoomInvite, invite);
                    var payload = new JObject { { "MessageType", MessageType.RoomInvite }, { "MessageText", invite } };
                    Push(friend, new Dictionary<string, string> { { "type", "roomInvite" }, { "payload", payload.ToString(Formatting.None) } });
                }
            }
            session.Send(MessageType.RoomInviteCB, new JObject { { "success", invited.Count > 0 }, { "playersId", new JArray(invited) } });
        }

        /// <summary>The invited player's answer, passed to the players seated in the room.</summary>
        private void RoomInviteResult(Session session, JObject message)
        {
            var me = session.Account;
            var room = _state.Rooms.FirstOrDefault(r => r.Id == (string)message["roomId"]);
            if (room == null || !room.Invites.ContainsKey(me.Id)) return;
            var result = (string)message["result"] ?? "no";
            room.Invites[me.Id] = Tuple.Create(result, room.Invites[me.Id].Item2);
            foreach (var seat in room.Humans)
                seat.Account.Session?.Send(MessageType.RoomInviteResult, new JObject { { "playerId", me.Id }, { "roomId", room.Id }, { "result", result } });
        }

        private void RoomInvitesStatus(Session session, JObject message)
        {
            var room = _state.Rooms.FirstOrDefault(r => r.Id == (string)message["roomId"]);
            var invites = room == null ? new JArray() : new JArray(room.Invites.Select(i => new JObject { { "playerId", i.Key }, { "status", i.Value.Item1 }, { "time", i.Value.Item2 } }));
            session.Send(MessageType.RoomInvitesStatus, new JObject { { "roomId", (string)message["roomId"] ?? string.Empty }, { "invites", invites } });
        }

        // Leaderboards, profiles, reports.

        /// <summary>All players ranked by chips won, with the asking player's rank (the bet asked for is echoed).</summary>
        private void GetLeaderboard(Session session, JObject message)
        {
            int bet;
            int.TryParse((string)message["Bet"], out bet);
            var ranked = _state.Accounts.Values.OrderByDescending(a => a.MoneyWin).ThenBy(a => a.Id).ToList();
            var list = new JArray(ranked.Select((a, i) =>
            {
                var entry = new JObject { { "Id", a.Id }, { "Rank", i + 1 }, { "Score", a.MoneyWin.ToString() } };
                if (a.Name != null) entry["Name"] = a.Name;
                return entry;
            }));
            session.Send(MessageType.GetLeaderboard, new JObject { { "Bet", bet }, { "Rank", ranked.IndexOf(session.Account) + 1 }, { "List", list } });
        }

        /// <summary>The ladder of the player's league: one group of its players ranked by chips won, with the season reward of its places after the first (GroupReward).</summary>
        private void GetLadderLeaderboard(Session session, JObject message)
        {
            var league = _state.LeagueIndex(session.Account.Chips);
            var players = _state.Accounts.Values.Where(a => _state.LeagueIndex(a.Chips) == league).OrderByDescending(a => a.MoneyWin).ThenBy(a => a.Id).ToList();
            var group = new JObject
            {
                { "groupType", LeagueName(league) }, { "playersNumber", players.Count }, { "playersPercent", 100 }, { "reward", GroupReward() },
                { "players", new JArray(players.Select((a, i) =>
                    {
                        var entry = new JObject { { "id", a.Id }, { "score", a.MoneyWin }, { "rank", i + 1 }, { "avatars", new JObject() } };
                        if (a.Name != null) entry["name"] = a.Name;
                        return entry;
                    })) }
            };
            session.Send(MessageType.GetLadderLeaderboard, new JObject { { "success", true }, { "nextTime", 0.0 }, { "LadderLeagueIndex", league }, { "results", new JArray(group) } });
        }

        /// <summary>The rank among all accounts by chips won (1 is the best).</summary>
        private int LadderRank(ServerAccount account)
        {
            return 1 + _state.Accounts.Values.Count(a => a.MoneyWin > account.MoneyWin);
        }

        private void GetPlayerProfile(Session session, JObject message)
        {
            var account = Find((string)message["PlayerId"]);
            if (account == null) { session.Send(MessageType.GetPlayerProfile, new JObject { { "success", false } }); return; }
            var profile = new JObject
            {
                { "id", account.Id }, { "refcode", account.ReferralCode }, { "vip", false }, { "avatars", new JObject() }, { "selectedItems", SelectedItems(account) },
                { "ladder", new JObject { { "league", LeagueName(_state.LeagueIndex(account.Chips)) }, { "score", account.MoneyWin }, { "rank", LadderRank(account) } } },
                { "statistics", Statistics(account) }
            };
            if (account.Name != null) profile["name"] = account.Name;
            session.Send(MessageType.GetPlayerProfile, new JObject { { "success", true }, { "profile", profile } });
        }

        private void SendAbuse(Session session, JObject message)
        {
            var other = Find((string)message["Id"]);
            if (other != null && other != session.Account)
            {
                Tuple<bool, bool> before;
                session.Account.Reports.TryGetValue(other.Id, out before);
                session.Account.Reports[other.Id] = Tuple.Create((before?.Item1 ?? false) || IsTrue(message["Name"]), (before?.Item2 ?? false) || IsTrue(message["Avatar"]));
            }
            session.Send(MessageType.Abuse, new JObject { { "Success", other != null && other != session.Account } });
        }

        private void IsAbused(Session session, JObject message)
        {
            var id = (string)message["Id"] ?? string.Empty;
            Tuple<bool, bool> report;
            session.Account.Reports.TryGetValue(id, out report);
            session.Send(MessageType.IsAbused, new JObject { { "Id", id }, { "Name", report?.Item1 ?? false }, { "Avatar", report?.Item2 ?? false } });
        }

        // Presence.

        private void OnAccountOnline(ServerAccount account) { TellKnown(account, MessageType.PlayerOnline); }

        private void OnAccountOffline(ServerAccount account)
        {
            TellKnown(account, MessageType.PlayerOffline);
            var room = account.Room;
            if (room != null && room.Table == null) KeepSeat(account, room);
            else if (room != null)
                foreach (var seat in room.Humans.Where(s => s.Account != account))
                    seat.Account.Session?.Send(MessageType.PlayerDisconnected, new JObject { { "PlayerId", account.Id } });
        }

        private void TellKnown(ServerAccount account, string messageType)
        {
            foreach (var friend in account.Friends.Select(Find).Where(f => f != null && f.IsOnline))
                friend.Session.Send(messageType, new JObject { { "mid", Mid(friend) }, { "playerId", account.Id } });
        }
    }
}
