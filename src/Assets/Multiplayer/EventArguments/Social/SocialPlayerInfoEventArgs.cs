/*
 * Wraps one SocialPlayerInfo taken from a response.
 */
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    public class SocialPlayerInfoEventArgs : EventArgsWithHash
    {
        public SocialPlayerInfoEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            // Reads the key "Info" with a capital I, unlike the lowercase "info" read by the other
            // social argument classes.
            if (data.ContainsKey("Info")) PlayerInfo = data["Info"] as SocialPlayerInfo;
        }

        public SocialPlayerInfo PlayerInfo { get; private set; }
    }
}
