/*
 * Read-only holders for social data: a player's online and in-game flags, and a room invite's
 * player id, invite status and time, each set once in its constructor.
 */
namespace Assets.Multiplayer.Social
{
    public class PlayerStatusInfo
    {
        public bool IsOnline { get; private set; }
        public bool IsInGame { get; private set; }

        public PlayerStatusInfo(bool isOnline, bool isInGame)
        {
            IsOnline = isOnline;
            IsInGame = isInGame;
        }
    }

    class RoomInviteInfo
    {
        public string PlayerId { get; private set; }
        public InviteStatusServerValue Status { get; private set; }
        public long Time { get; private set; }

        public RoomInviteInfo(string playerId, InviteStatusServerValue status, long time)
        {
            PlayerId = playerId;
            Status = status;
            Time = time;
        }
    }
}
