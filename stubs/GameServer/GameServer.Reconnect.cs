// Stand-in for the game server: the room a player comes back to after a reconnect (GetRoomInfo).
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;
using ErrorType = Assets.Multiplayer.ErrorType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        private void AddReconnectHandlers()
        {
            OnSignedIn(MessageType.GetRoomInfo, GetRoomInfo);
        }

        /// <summary>
        /// The room the player still sits in, as it stands (RoomUpdated: its players, who is ready, his seat); a room he
        /// no longer sits in (left while he was away) is outdated.
        /// </summary>
        private void GetRoomInfo(Session session, JObject message)
        {
            var account = session.Account;
            var room = account.Room;
            if (room == null || room.Id != (string)message["RoomId"])
            {
                session.SendError(ErrorType.RoomOutdated);
                return;
            }
            session.Send(MessageType.RoomUpdated, RoomUpdate(room, room.Seat(account.Id)));
        }
    }
}
