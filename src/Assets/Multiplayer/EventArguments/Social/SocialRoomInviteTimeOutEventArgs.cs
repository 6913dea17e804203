/*
 * Carries the room id of a room invite that timed out; RoomId is null if the response omits
 * "roomId".
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInviteTimeOutEventArgs : EventArgsWithHash
    {
        public SocialRoomInviteTimeOutEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();
        }

        public string RoomId { get; private set; }
    }
}
