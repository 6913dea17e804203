/*
 * Reports the start of a room invite timer with its room id and its duration in seconds.
 */
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments.Social
{
    internal class SocialRoomInviteTimerStartEventArgs : EventArgsWithHash
    {
        public SocialRoomInviteTimerStartEventArgs(Response response) : base(response)
        {
            var data = response.Data;

            if (data.ContainsKey("roomId")) RoomId = data["roomId"].ToString();
            // The value is taken as milliseconds and must be a boxed float, so 15000 becomes 15
            // seconds.
            if (data.ContainsKey("time")) TimeSec = (float) data["time"] * 0.001f;
        }

        public string RoomId { get; private set; }
        public float TimeSec { get; private set; }
    }
}
