/*
 * Parses an incoming room invite into the player id stored under "from", the Room and a chip
 * amount.
 */
using Assets.Multiplayer.Rooms;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInviteEventArgs : EventArgsWithHash
    {
        public SocialRoomInviteEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("from")) PlayerId = data["from"].ToString();
            if (data.ContainsKey("room")) Room = data["room"] as Room;
            // The chips value must be a boxed int, since casting it from object unboxes it, so a
            // boxed long or double would throw; Chips is 0 when the key is absent.
            if (data.ContainsKey("chips")) Chips = (int) data["chips"];
        }

        public string PlayerId { get; private set; }
        public Room Room { get; private set; }
        public int Chips { get; private set; }
    }
}
