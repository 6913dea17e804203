// Stand-in for the game server: the room a player comes back to after a reconnect (his seat kept a while, GetRoomInfo).
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;
using ErrorType = Assets.Multiplayer.ErrorType;

namespace StandIns
{
    public sealed partial class GameServer
    {
        /// <summary>How long the seat of a player whose connection dropped is kept while his room fills.</summary>
        public static TimeSpan SeatKeptFor { get; set; } = TimeSpan.FromSeconds(30);

        private void AddReconnectHandlers()
        {
            OnSignedIn(MessageType.GetRoomInfo, GetRoomInfo);
        }

        /// <summary>A player gone while his room fills keeps his seat a while: back in time, he finds it again (GetRoomInfo).</summary>
        private void KeepSeat(ServerAccount account, ServerRoom room)
        {
            Task.Delay(SeatKeptFor).ContinueWith(_ =>
            {
                lock (_state)
                    if (!_closed && !account.IsOnline && account.Room == room && room.Table == null) LeaveRoom(account, false);
            });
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
