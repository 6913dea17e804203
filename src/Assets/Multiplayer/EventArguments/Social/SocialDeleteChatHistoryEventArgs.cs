/*
 * Parses a delete-chat reply carrying a success flag, the chat id and a list of player ids.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialDeleteChatHistoryEventArgs : EventArgsWithHash
    {
        public SocialDeleteChatHistoryEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            if (data.ContainsKey("chatId")) ChatId = data["chatId"].ToString();
            // The "playerIds" value is expected to be a string array and is copied into a new
            // list, so PlayersIds does not share storage with the response data.
            if (data.ContainsKey("playerIds"))
            {
                var array = data["playerIds"] as string[];
                PlayersIds = new List<string>(array);
            }
        }

        public bool IsSuccess { get; private set; }

        public string ChatId { get; private set; }
        public List<string> PlayersIds { get; private set; }
    }
}
