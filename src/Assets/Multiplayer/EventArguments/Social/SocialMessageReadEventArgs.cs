/*
 * Parses a notice that a message was read, carrying the chat, player and message ids and a
 * SocialPlayerInfo.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialMessageReadEventArgs : EventArgsWithHash
    {
        public SocialMessageReadEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("chatId")) ChatId = data["chatId"].ToString();
            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            if (data.ContainsKey("messageId")) MessageId = data["messageId"].ToString();
            // Unlike the mark-read reply, this has no success flag; PlayerInfo comes from the
            // lowercase "info" key and is null if that value is not a SocialPlayerInfo.
            if (data.ContainsKey("info")) PlayerInfo = data["info"] as SocialPlayerInfo;
        }

        public string ChatId { get; private set; }
        public string PlayerId { get; private set; }
        public string MessageId { get; private set; }
        public SocialPlayerInfo PlayerInfo { get; private set; }
    }
}
