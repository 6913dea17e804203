/*
 * Parses the reply to a room invite into a success flag and a list of player ids.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInviteCallbackEventArgs : EventArgsWithHash
    {
        public SocialRoomInviteCallbackEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("success")) IsSuccess = (bool) data["success"];
            // The key read here is "playersId", not "playerIds"; the string array found under it
            // is copied into a new PlayerIds list.
            if (data.ContainsKey("playersId"))
            {
                var array = data["playersId"] as string[];
                PlayerIds = new List<string>(array);
            }
        }

        public bool IsSuccess { get; private set; }

        public List<string> PlayerIds { get; private set; }
    }
}
