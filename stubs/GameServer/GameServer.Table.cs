// Stand-in for the game server: the table (ready, bots in the free seats, the game, leaving, table messages).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;

namespace StandIns
{
    /// <summary>A game being played at a room's table.</summary>
    public sealed class ServerTable
    {
        public ServerTable(string gameId) { GameId = gameId; }
        public string GameId { get; }
    }

    public sealed partial class GameServer
    {
        private void AddTableHandlers()
        {
            OnSignedIn(MessageType.ReadyToPlay, ReadyToPlay);
            OnSignedIn(MessageType.ExitGame, (s, m) => LeaveRoom(s.Account, false));
            OnSignedIn(MessageType.ContinueGame, ContinueGame);
            OnSignedIn(MessageType.SendActionMessage, ActionMessage);
        }

        /// <summary>Marks the player ready; when every player seated is ready, bots take the free seats and the game starts.</summary>
        private void ReadyToPlay(Session session, JObject message)
        {
            var account = session.Account;
            var room = account.Room;
            var seat = room?.Seat(account.Id);
            if (seat == null || room.Table != null) return;
            seat.IsReady = true;
            foreach (var other in room.Humans) other.Account.Session?.Send(MessageType.ReadyToPlay, new JObject { { "PlayerId", account.Id } });
            if (room.Humans.All(s => s.IsReady)) StartGame(room);
        }

        private void StartGame(ServerRoom room)
        {
            bool wasFull = room.IsFull;
            while (!room.IsFull)
            {
                var index = room.FreeIndex();
                // A bot goes by "Bot" and its seat, as the offline table names its bots.
                var bot = new ServerSeat { PlayerId = "bot" + _state.NextId(), Name = "Bot" + index, Index = index, IsReady = true };
                room.Seats.Add(bot);
                var roomJson = RoomJson(room);
                foreach (var human in room.Humans)
                {
                    human.Account.Session?.Send(MessageType.ServerAddedClientToGame, new JObject { { "Player", PlayerJson(bot) }, { "Room", roomJson } });
                    human.Account.Session?.Send(MessageType.ReadyToPlay, new JObject { { "PlayerId", bot.PlayerId } });
                }
            }
            if (!room.IsPrivate && !wasFull) ToLobby(MessageType.LobbyRoomAllSlotsAreOccupied, new JObject { { "RoomId", room.Id } });
            room.Table = new ServerTable(_state.NextId());
        }

        /// <summary>A player leaves a game in progress.</summary>
        private void LeaveTable(ServerRoom room, ServerSeat seat)
        {
            room.Seats.Remove(seat);
            if (!room.Humans.Any()) CloseRoom(room);
        }

        private void ContinueGame(Session session, JObject message)
        {
            session.Send(MessageType.NoGameToContinue, new JObject());
        }

        /// <summary>An emote or phrase from the table, passed to everyone seated.</summary>
        private void ActionMessage(Session session, JObject message)
        {
            var room = session.Account.Room;
            if (room == null) return;
            foreach (var seat in room.Humans)
                seat.Account.Session?.Send(MessageType.SendActionMessage, new JObject { { "ActionMessage", (string)message["ActionMessage"] ?? string.Empty }, { "Sender", session.Account.Id } });
        }
    }
}
