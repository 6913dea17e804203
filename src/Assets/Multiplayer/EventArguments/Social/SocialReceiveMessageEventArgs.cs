/*
 * Parses an incoming chat message into a player id, a chat id, the ChatMessage itself and a
 * SocialPlayerInfo, plus the base Hash.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialReceiveMessageEventArgs : EventArgsWithHash
    {
        public SocialReceiveMessageEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            if (data.ContainsKey("chatId")) ChatId = data["chatId"].ToString();
            // The as casts give null rather than throwing when "message" or "info" hold another
            // type, so ChatMessage or PlayerInfo may be null while the ids are set.
            if (data.ContainsKey("message")) ChatMessage = data["message"] as ChatMessage;
            if (data.ContainsKey("info")) PlayerInfo = data["info"] as SocialPlayerInfo;
        }

        public string PlayerId { get; private set; }

        public string ChatId { get; private set; }
        public ChatMessage ChatMessage { get; private set; }
        public SocialPlayerInfo PlayerInfo { get; private set; }
    }
}
