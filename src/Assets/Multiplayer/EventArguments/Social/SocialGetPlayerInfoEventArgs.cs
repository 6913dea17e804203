/*
 * Parses a player info reply into a player id, a SocialPlayerInfo and a success flag.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialGetPlayerInfoEventArgs : EventArgsWithHash
    {
        public SocialGetPlayerInfoEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            // Each key is read independently, so when only "playerId" is present, PlayerId is set
            // while PlayerInfo is null and IsSuccess is false.
            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            if (data.ContainsKey("info")) PlayerInfo = data["info"] as SocialPlayerInfo;
            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
        }

        public bool IsSuccess { get; private set; }
        public string PlayerId { get; private set; }

        public SocialPlayerInfo PlayerInfo { get; private set; }
    }
}
