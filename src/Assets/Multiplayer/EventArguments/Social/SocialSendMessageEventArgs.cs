/*
 * Parses the reply to sending a chat message into a success flag, a friend id, a chat id and the
 * ChatMessage.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialSendMessageEventArgs : EventArgsWithHash
    {
        public SocialSendMessageEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            // The "friendId" key, not "playerId", fills PlayerId, so a reply that carries only
            // "playerId" leaves PlayerId null.
            if (data.ContainsKey("friendId")) PlayerId = data["friendId"].ToString();
            if (data.ContainsKey("chatId")) ChatId = data["chatId"].ToString();
            if (data.ContainsKey("message")) ChatMessage = data["message"] as ChatMessage;
        }

        public bool IsSuccess { get; private set; }

        public string PlayerId { get; private set; }
        public string ChatId { get; private set; }
        public ChatMessage ChatMessage { get; private set; }
    }
}
