/*
 * Extracts the id of a room made public from a social response; RoomId stays null when "roomId" is
 * absent.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialMakeRoomPublicEventArgs : EventArgsWithHash
    {
        public SocialMakeRoomPublicEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();
        }

        public string RoomId { get; private set; }
    }
}
