/*
 * Parses the statuses of known players into a success flag and a dictionary of PlayerStatusInfo
 * keyed by string.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;
using Assets.Multiplayer.Social;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialGetKnownPlayersStatusEventArgs : EventArgsWithHash
    {
        public SocialGetKnownPlayersStatusEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            // StatusesInfo stays null when "statuses" is absent or holds a different type, so
            // handlers must null-check it even when IsSuccess is true.
            if (data.ContainsKey("statuses"))
                StatusesInfo = data["statuses"] as Dictionary<string, PlayerStatusInfo>;
        }

        public bool IsSuccess { get; private set; }

        public Dictionary<string, PlayerStatusInfo> StatusesInfo { get; private set; }
    }
}
