/*
 * Parses an expired room invite into a player id, a room id and a reason string, each the ToString
 * text of its value.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInviteExpiredEventArgs : EventArgsWithHash
    {
        public SocialRoomInviteExpiredEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            // Each field stays null if its key is missing, so Reason may be null even when both
            // ids are present.
            if (data.ContainsKey("playerId")) PlayerId = data["playerId"].ToString();
            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();
            if (data.ContainsKey("reason")) Reason = data["reason"].ToString();
        }

        public string PlayerId { get; private set; }
        public string RoomId { get; private set; }
        public string Reason { get; private set; }
    }
}
