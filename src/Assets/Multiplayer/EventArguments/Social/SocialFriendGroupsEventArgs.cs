/*
 * Parses a room id and a map from string keys to lists of integers out of a social response.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialFriendGroupsEventArgs : EventArgsWithHash
    {
        public SocialFriendGroupsEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();
            // GroupsByPlayerId is null if "groups" is missing or its value is not a
            // Dictionary<string, List<int>>.
            if (data.ContainsKey("groups"))
                GroupsByPlayerId = data["groups"] as Dictionary<string, List<int>>;
        }

        public string RoomId { get; private set; }
        public Dictionary<string, List<int>> GroupsByPlayerId { get; private set; }
    }
}
