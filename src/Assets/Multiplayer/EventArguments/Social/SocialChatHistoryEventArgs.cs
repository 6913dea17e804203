/*
 * Parses a chat history reply into a success flag, an error object, a chat id and the
 * SocialChatHistory, plus the base Hash.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;
using Newtonsoft.Json.Linq;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialChatHistoryEventArgs : EventArgsWithHash
    {
        public SocialChatHistoryEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            // Every key is optional: an absent key leaves its default (false or null), and the as
            // casts give null when "error" or "chat" hold a value of another type.
            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            if (data.ContainsKey("error")) Error = data["error"] as JObject;
            if (data.ContainsKey("chatId")) ChatId = data["chatId"].ToString();
            if (data.ContainsKey("chat")) ChatHistory = data["chat"] as SocialChatHistory;
        }

        public bool IsSuccess { get; private set; }
        public JObject Error { get; private set; }

        public string ChatId { get; private set; }
        public SocialChatHistory ChatHistory { get; private set; }
    }
}
