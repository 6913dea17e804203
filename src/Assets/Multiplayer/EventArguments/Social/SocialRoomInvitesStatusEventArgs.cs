/*
 * Parses a room id and the list of RoomInviteInfo entries for the invites of that room.
 */
using System.Collections.Generic;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInvitesStatusEventArgs : EventArgsWithHash
    {
        public SocialRoomInvitesStatusEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();
            // Invites is null when "invites" is absent or is not a List<RoomInviteInfo>; an empty
            // list stays empty rather than becoming null.
            if (data.ContainsKey("invites"))
                Invites = data["invites"] as List<Assets.Multiplayer.Social.RoomInviteInfo>;
        }

        public string RoomId { get; private set; }
        public List<Assets.Multiplayer.Social.RoomInviteInfo> Invites { get; private set; }
    }
}
