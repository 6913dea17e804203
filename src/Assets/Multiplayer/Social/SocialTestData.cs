/*
 * Builds random social test data: players, player ids, one chat per friend, and chat histories
 * between a friend and the current player. Each timestamp is Unix seconds between 1 and 1000 whole
 * hours before now. Texts are random strings of capital letters and digits. The chat generators
 * copy the id lists they are given and draw from the copies without replacement, so the caller's
 * lists are never changed. A generator stops early when its ids run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.PlayerData;
using Random = UnityEngine.Random;

namespace Assets.Multiplayer.Social
{
    public static class SocialTestData
    {
        /// <summary>
        /// Used as the current player's id until PlayerDataStorage has one.
        /// </summary>
        private const string DefaultPlayerId = "260de997-9d73-4b67-8ee0-5b69d7efe033";
        
        private static string PlayerId => PlayerDataStorage.PlayerId == null
            ? SocialTestData.DefaultPlayerId
            : PlayerDataStorage.PlayerId;

        /// <summary>
        /// Each player is stored under its own fresh GUID, which is also its playerId; count of 0
        /// or less gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, SocialPlayerInfo> GeneratePlayers(int count)
        {
            var result = new Dictionary<string, SocialPlayerInfo>();

            for (var i = 0; i < count; i++)
            {
                // Int Random.Range(-1000, 0) excludes 0, so the offset is -1000 to -1 hours;
                // subtracting the epoch and truncating to int gives Unix seconds.
                var epochTime = (int)DateTime.UtcNow
                    .AddHours(Random.Range(-1000, 0))
                    .Subtract(new DateTime(1970, 1, 1))
                    .TotalSeconds;
                var userId = Guid.NewGuid().ToString();
                
                // Int Range(-1, 1) yields -1 or 0, so each flag is true about half the time.
                // Message counts run 0 to 100 and leagues league_1 to league_9.
                result.Add(userId, new SocialPlayerInfo(
                    playerId: userId,
                    time: epochTime,
                    messagesCount: Random.Range(0, 101),
                    isOnline: Random.Range(-1, 1) < 0,
                    isInGame: Random.Range(-1, 1) < 0,
                    isVip: Random.Range(-1, 1) < 0,
                    name: "Name " + i,
                    avatars: new Dictionary<string, string>()
                    {
                        { "256x256", "http://avatars.example/foto/uploaded/test-avatar.jpg" }
                    },
                    selectedItems: new Dictionary<string, string>()
                    {
                        {"hat", "hat_bejsbolka"}
                    },
                    league: "league_" + Random.Range(1, 10)
                ));
            }

            return result;
        }
        
        /// <summary>
        /// Makes players in the same way as GeneratePlayers, but returns them in a list in creation
        /// order.
        /// </summary>
        public static List<SocialPlayerInfo> GeneratePlayersList(int count)
        {
            var result = new List<SocialPlayerInfo>();

            for (var i = 0; i < count; i++)
            {

                var epochTime = (int)DateTime.UtcNow
                    .AddHours(Random.Range(-1000, 0))
                    .Subtract(new DateTime(1970, 1, 1))
                    .TotalSeconds;
                var userId = Guid.NewGuid().ToString();
                result.Add(new SocialPlayerInfo(
                    playerId: userId,
                    time: epochTime,
                    messagesCount: Random.Range(0, 101),
                    isOnline: Random.Range(-1, 1) < 0,
                    isInGame: Random.Range(-1, 1) < 0,
                    isVip: Random.Range(-1, 1) < 0,
                    name: "Name " + i,
                    avatars: new Dictionary<string, string>()
                    {
                        { "256x256", "http://avatars.example/foto/uploaded/test-avatar.jpg" }
                    },
                    selectedItems: new Dictionary<string, string>()
                    {
                        {"hat", "hat_bejsbolka"}
                    },
                    league: "league_" + Random.Range(1, 10)
                ));
            }

            return result;
        }

        /// <summary>
        /// Returns count fresh GUID strings; count of 0 or less gives an empty list.
        /// </summary>
        public static List<string> GeneratePlayersIds(int count)
        {
            var result = new List<string>();

            for (var i = 0; i < count; i++)
            {
                result.Add(Guid.NewGuid().ToString());
            }

            return result;
        }

        /// <summary>
        /// Each chat goes to a distinct friend and is keyed by that friend's id, so with 3 friends
        /// and a count of 10 only 3 chats come back. If friendsIds holds the same id twice, both
        /// copies can be drawn and chats.Add throws on the second.
        /// </summary>
        public static Dictionary<string, ChatBaseInfo> GenerateChatsByPlayerId(List<string> friendsIds, int count)
        {
            var chats = new Dictionary<string, ChatBaseInfo>();
            var whileFriendIds = new List<string>(friendsIds);

            for (var i = 0; i < count; i++)
            {
                if (whileFriendIds.Count == 0)
                {
                    break;
                }

                // Int Range excludes its upper bound, so the index is always valid for the
                // shrinking list.
                var friendId = Random.Range(0, whileFriendIds.Count);

                var friendKey = whileFriendIds[friendId];
                whileFriendIds.RemoveAt(friendId);

                var unreadMessagesCount = Random.Range(0, 101);

                var statuses = Enum.GetValues(typeof(ChatMessage.Status));
                var epochTime = (int)DateTime.UtcNow
                    .AddHours(Random.Range(-1000, 0))
                    .Subtract(new DateTime(1970, 1, 1))
                    .TotalSeconds;

                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                // Text length runs from 2 to 99 characters.
                var textSize = Random.Range(2, 100);
                // Repeat yields the alphabet textSize times, and each copy is mapped to one random
                // character from it.
                var text = new string(Enumerable.Repeat(chars, textSize)
                    .Select(s => s[Random.Range(0, s.Length)]).ToArray()
                );

                var body = new ChatMessage.Body(text);
                
                var lastMessage = new ChatMessage(Guid.NewGuid().ToString(), friendKey, epochTime,
                    (ChatMessage.Status)(statuses.GetValue(Random.Range(0, statuses.Length - 1))), body);

                // unreadCount stays below messagesCount, except when the total is 0,
                // where both are 0.
                var chat = new ChatBaseInfo(id: Guid.NewGuid().ToString(),
                    messagesCount: unreadMessagesCount,
                    unreadCount: Random.Range(0, unreadMessagesCount),
                    isBlocked: false,
                    isHidden: false,
                    lastMessage: lastMessage,
                    playerId: friendKey
                );

                chats.Add(friendKey, chat);
            }

            return chats;
        }
        
        /// <summary>
        /// Draws up to count chat ids without replacement and gives each a history of 0 to 39
        /// messages. Each history has two participants: one random friend and the current player.
        /// friendsIds needs at least one entry whenever a chat is made, because index 0 is read
        /// even from an empty list.
        /// </summary>
        public static Dictionary<string,SocialChatHistory> GenerateChatsHistory(List<string> friendsIds, List<string> chatIds, int count)
        {
            var chats = new Dictionary<string, SocialChatHistory>();
            var whileChat = new List<string>(chatIds);

            for (var i = 0; i < count; i++)
            {
                if (whileChat.Count == 0)
                {
                    break;
                }

                var epochTime = (int)DateTime.UtcNow
                    .AddHours(Random.Range(-1000, 0))
                    .Subtract(new DateTime(1970, 1, 1))
                    .TotalSeconds;

                var randomChat = Random.Range(0, whileChat.Count);
                var chatid = whileChat[randomChat];
                whileChat.RemoveAt(randomChat);

                var messageCount = Random.Range(0, 40);

                var whileFriendIds = new List<string>(friendsIds);
                // Friends are drawn with replacement here, so several chats can share the same
                // friend.
                var whileChatPlayerIdIndex = Random.Range(0, whileFriendIds.Count);
                var whileChatPlayerId = whileFriendIds[whileChatPlayerIdIndex];
                var whilePlayerIds = new List<string>()
                {
                    whileChatPlayerId,
                    PlayerId
                };
                
                var messageList = new List<ChatMessage>();

                const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                var statuses = Enum.GetValues(typeof(ChatMessage.Status));
                for (var j = 0; j < messageCount; j++)
                {
                    // Message texts run from 2 to 999 characters.
                    var textSize = Random.Range(2, 1000);
                    var text = new string(Enumerable.Repeat(chars, textSize)
                        .Select(s => s[Random.Range(0, s.Length)]).ToArray());

                    epochTime = (int)DateTime.UtcNow
                        .AddHours(Random.Range(-1000, 0))
                        .Subtract(new DateTime(1970, 1, 1))
                        .TotalSeconds;

                    var status = (ChatMessage.Status)(statuses.GetValue(Random.Range(0, statuses.Length - 1)));

                    // The sender is the current player for half the messages outright. Otherwise
                    // the sender is drawn from the two participants, so the current player sends
                    // about three quarters of them.
                    var fromIsPlayerId = Random.Range(-1, 1) < 0;

                    var body = new ChatMessage.Body(text);
                    
                    var chatMessage = new ChatMessage(Guid.NewGuid().ToString(), fromIsPlayerId ? PlayerId : whilePlayerIds[Random.Range(0, whilePlayerIds.Count)],
                        epochTime, status, body);

                    messageList.Add(chatMessage);
                }

                var chatHistory = new SocialChatHistory(
                    Random.Range(0,101),
                    whilePlayerIds,
                    messageList,
                    0
                    , 1);

                // Keyed by chat id; a duplicate in chatIds makes Add throw.
                chats.Add(chatid, chatHistory);
            }

            return chats;
        }
    }
}
