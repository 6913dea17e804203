/*
 * Parses the reply to marking a message read into a success flag, a chat id, a player id and a
 * message id.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialMarkMessageReadEventArgs : EventArgsWithHash
    {
        public SocialMarkMessageReadEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            if (data.ContainsKey("chatId")) ChatId = data["chatId"].ToString();
            // The "playerId" key fills the property named FriendId; every id is stored as the
            // ToString text of its value.
            if (data.ContainsKey("playerId")) FriendId = data["playerId"].ToString();
            if (data.ContainsKey("messageId")) MessageId = data["messageId"].ToString();
        }

        public bool IsSuccess { get; private set; }

        public string ChatId { get; private set; }
        public string FriendId { get; private set; }
        public string MessageId { get; private set; }
    }
}
