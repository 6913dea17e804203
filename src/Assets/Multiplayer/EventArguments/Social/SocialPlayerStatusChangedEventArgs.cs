/*
 * Turns a status string into an online flag and an in-game flag for one player.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialPlayerStatusChangedEventArgs : EventArgsWithHash
    {
        public SocialPlayerStatusChangedEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            // "offline" sets both flags false, "game" sets both true, and any other text, say
            // "online", gives online but not in game; a missing status leaves both false.
            if (data.ContainsKey("status"))
            {
                IsOnline = data["status"].ToString() != "offline";
                IsInGame = data["status"].ToString() == "game";
            }
        }

        public string PlayerId { get; private set; }

        public bool IsOnline { get; private set; }

        public bool IsInGame { get; private set; }
    }
}
