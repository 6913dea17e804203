// Stand-in for the game server: rooms (list, new, join, return, leave) and the LobbyRoom* updates to players in the lobby.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;
using ErrorType = Assets.Multiplayer.ErrorType;

namespace StandIns
{
    /// <summary>A room: its rules, its seats (players and bots, by seat index) and, once started, its table.</summary>
    public sealed class ServerRoom
    {
        public ServerRoom(string id) { Id = id; }

        public string Id { get; }
        public int Bet { get; set; }
        public int PlayersExpected { get; set; }
        public int CardsCount { get; set; }
        public string GameKind { get; set; }
        public string League { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>The deal asked for by a manual table setup (the client's ManualSetupData), or null.</summary>
        public JObject ManualSetup { get; set; }
        public List<ServerSeat> Seats { get; } = new List<ServerSeat>();
        /// <summary>Invitations to this room by invited player id: the answer so far (InviteStatusServerValue's names) and when sent.</summary>
        public Dictionary<string, Tuple<string, long>> Invites { get; } = new Dictionary<string, Tuple<string, long>>();
        /// <summary>The loser of the room's last game, who leads off the next one (as the rules' setup takes it).</summary>
        public string LastFoolId { get; set; }
        /// <summary>The game being played, or null while the room fills.</summary>
        public ServerTable Table { get; set; }

        public bool IsFull { get { return Seats.Count >= PlayersExpected; } }
        public ServerSeat Seat(string playerId) { return Seats.FirstOrDefault(s => s.PlayerId == playerId); }
        public IEnumerable<ServerSeat> Humans { get { return Seats.Where(s => s.Account != null); } }

        /// <summary>The first seat index nobody holds.</summary>
        internal int FreeIndex() { int i = 0; while (Seats.Any(s => s.Index == i)) i++; return i; }
    }

    public sealed class ServerSeat
    {
        public string PlayerId { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
        public bool IsReady { get; set; }
        /// <summary>The player's account; null for a bot.</summary>
        public ServerAccount Account { get; set; }
        public bool IsBot { get { return Account == null; } }
    }

    public sealed partial class GameServer
    {
        private void AddLobbyHandlers()
        {
            OnSignedIn(MessageType.GetRooms, GetRooms);
            OnSignedIn(MessageType.CreateNewRoom, NewRoom);
            OnSignedIn(MessageType.JoinRoom, (s, m) => JoinRoom(s, (string)m["RoomId"]));
            OnSignedIn(MessageType.ReturnToRoom, ReturnToRoom);
            OnSignedIn(MessageType.MakeRoomPublic, MakeRoomPublic);
        }

        /// <summary>Public rooms still filling, of the filter's seats, deck sizes, kinds and leagues (an empty list lets all through).</summary>
        private void GetRooms(Session session, JObject message)
        {
            var filter = ParseInner(message, "Filter") ?? new JObject();
            Func<string, IEnumerable<string>> values = key => (filter[key] as JArray)?.Select(v => (string)v).ToArray() ?? new string[0];
            var players = values("PlayersCount");
            var cards = values("CardsCount");
            var kinds = values("GameKinds");
            var leagues = new[] { (string)filter["CurrentLeague"], (string)filter["PreviousLeague"] }.Where(l => !string.IsNullOrEmpty(l)).ToArray();
            Func<IEnumerable<string>, string, bool> fits = (selected, value) => !selected.Any() || selected.Contains(value);
            var rooms = _state.Rooms.Where(r => !r.IsPrivate && r.Table == null
                && fits(players, r.PlayersExpected.ToString()) && fits(cards, r.CardsCount.ToString()) && fits(kinds, r.GameKind)
                && (leagues.Length == 0 || r.League == null || leagues.Contains(r.League)));
            session.Send(MessageType.GetRooms, new JObject { { "Rooms", new JArray(rooms.Select(RoomJson)) } });
        }

        private void NewRoom(Session session, JObject message)
        {
            var parameters = ParseInner(message, "RoomParameters");
            int bet, players, cards;
            if (parameters == null || !int.TryParse((string)parameters["Bet"], out bet) || !int.TryParse((string)parameters["PlayersCount"], out players)
                || !int.TryParse((string)parameters["CardsCount"], out cards) || players < 2 || string.IsNullOrEmpty((string)parameters["GameKind"]))
            {
                session.SendError(ErrorType.RoomError, "bad room parameters");
                return;
            }
            var account = session.Account;
            if (account.Chips < bet) { session.SendError(ErrorType.NotEnoughChips); return; }
            LeaveRoom(account, false);
            var room = new ServerRoom(_state.NextId())
            {
                Bet = bet, PlayersExpected = players, CardsCount = cards, GameKind = (string)parameters["GameKind"],
                League = (string)parameters["League"], IsPrivate = (bool?)parameters["IsPrivate"] ?? false,
                ManualSetup = message["ManualSetupData"] != null ? ParseInner(message, "ManualSetupData") : null
            };
            _state.Rooms.Add(room);
            Seat(room, account, false);
            if (!room.IsPrivate) ToLobby(MessageType.LobbyRoomCreated, new JObject { { "Room", RoomJson(room) } });
        }

        private void JoinRoom(Session session, string roomId)
        {
            var account = session.Account;
            var room = _state.Rooms.FirstOrDefault(r => r.Id == roomId);
            if (room == null) { session.SendError(ErrorType.RoomNotFound); return; }
            if (room.Seat(account.Id) != null) { ReturnToRoom(session, new JObject { { "RoomId", roomId } }); return; }
            if (room.IsFull || room.Table != null) { session.SendError(ErrorType.RoomIsFull); return; }
            if (account.Chips < room.Bet) { session.SendError(ErrorType.NotEnoughChips); return; }
            LeaveRoom(account, false);
            Seat(room, account, true);
        }

        /// <summary>Seats the player, tells him of everyone seated and everyone of him, and the lobby of the change.</summary>
        private void Seat(ServerRoom room, ServerAccount account, bool announce)
        {
            var seat = new ServerSeat { PlayerId = account.Id, Name = account.Name, Account = account, Index = room.FreeIndex() };
            room.Seats.Add(seat);
            account.Room = room;
            var roomJson = RoomJson(room);
            foreach (var other in room.Seats.OrderBy(s => s.Index))
                account.Session?.Send(MessageType.ServerAddedClientToGame, new JObject { { "Player", PlayerJson(other) }, { "Room", roomJson } });
            foreach (var other in room.Humans.Where(s => s != seat))
                other.Account.Session?.Send(MessageType.ServerAddedClientToGame, new JObject { { "Player", PlayerJson(seat) }, { "Room", roomJson } });
            foreach (var ready in room.Seats.Where(s => s.IsReady))
                account.Session?.Send(MessageType.ReadyToPlay, new JObject { { "PlayerId", ready.PlayerId } });
            if (announce && !room.IsPrivate)
            {
                ToLobby(MessageType.LobbyRoomPlayerAdded, new JObject { { "RoomId", room.Id }, { "Player", PlayerJson(seat) } });
                if (room.IsFull) ToLobby(MessageType.LobbyRoomAllSlotsAreOccupied, new JObject { { "RoomId", room.Id } });
            }
            FillWithBotsLater(room);
        }

        /// <summary>Back to the room the player sits in (after a reconnect): the room as it stands, or RoomNotFound.</summary>
        private void ReturnToRoom(Session session, JObject message)
        {
            var account = session.Account;
            var room = account.Room;
            if (room == null || room.Id != (string)message["RoomId"])
            {
                session.Send(MessageType.ReturnToRoom, new JObject { { "Error", ErrorType.RoomNotFound } });
                return;
            }
            session.Send(MessageType.ReturnToRoom, RoomUpdate(room, room.Seat(account.Id)));
        }

        private void MakeRoomPublic(Session session, JObject message)
        {
            var room = session.Account.Room;
            if (room == null || room.Id != (string)message["roomId"] || !room.IsPrivate) return;
            room.IsPrivate = false;
            foreach (var seat in room.Humans) seat.Account.Session?.Send(MessageType.MakeRoomPublic, new JObject { { "roomId", room.Id } });
            if (room.Table == null) ToLobby(MessageType.LobbyRoomCreated, new JObject { { "Room", RoomJson(room) } });
        }

        private static JObject RoomUpdate(ServerRoom room, ServerSeat seat)
        {
            return new JObject
            {
                { "Room", RoomJson(room) },
                { "ReadyPlayers", new JArray(room.Seats.Where(s => s.IsReady).Select(PlayerJson)) },
                { "RoomIndex", seat.Index }
            };
        }

        /// <summary>
        /// Takes the player out of his room. While the room fills, the others hear ExitRoom; a room with no player
        /// left is closed. A game in progress is left through the table (see ExitGame).
        /// </summary>
        private void LeaveRoom(ServerAccount account, bool tellPlayer)
        {
            var room = account.Room;
            if (room == null) return;
            account.Room = null;
            var seat = room.Seat(account.Id);
            if (seat == null) return;
            if (room.Table != null) { LeaveTable(room, seat); return; }
            bool wasFull = room.IsFull;
            room.Seats.Remove(seat);
            var exit = new JObject { { "PlayerId", account.Id } };
            if (tellPlayer) account.Session?.Send(MessageType.PlayerExitRoom, exit);
            foreach (var other in room.Humans) other.Account.Session?.Send(MessageType.PlayerExitRoom, exit);
            if (!room.Humans.Any()) { CloseRoom(room); return; }
            if (!room.IsPrivate)
            {
                ToLobby(MessageType.LobbyRoomPlayerLeave, new JObject { { "RoomId", room.Id }, { "PlayerId", account.Id } });
                if (wasFull) ToLobby(MessageType.LobbyRoomFreeSlotsAppeared, new JObject { { "RoomId", room.Id } });
            }
        }

        private void CloseRoom(ServerRoom room)
        {
            if (!_state.Rooms.Remove(room)) return;
            foreach (var seat in room.Humans) if (seat.Account.Room == room) seat.Account.Room = null;
            if (!room.IsPrivate) ToLobby(MessageType.LobbyRoomDeleted, new JObject { { "RoomId", room.Id } });
        }

        /// <summary>Sends to every signed-in player not seated in a room.</summary>
        private void ToLobby(string messageType, JObject text)
        {
            foreach (var session in SignedIn.Where(s => s.Account.Room == null)) session.Send(messageType, (JObject)text.DeepClone());
        }

        private static JObject RoomJson(ServerRoom room)
        {
            return new JObject
            {
                { "Id", room.Id }, { "PlayersExpected", room.PlayersExpected }, { "CardsCount", room.CardsCount }, { "GameKind", room.GameKind },
                { "Bet", room.Bet }, { "Players", new JArray(room.Seats.OrderBy(s => s.Index).Select(PlayerJson)) },
                { "IsPrivate", room.IsPrivate }, { "IsHidden", room.IsFull || room.Table != null }
            };
        }

        private static JObject PlayerJson(ServerSeat seat)
        {
            var player = new JObject { { "Id", seat.PlayerId }, { "RoomIndex", seat.Index }, { "Avatars", new JObject() } };
            var name = seat.Account != null ? seat.Account.Name : seat.Name;
            if (name != null) player["Name"] = name;
            if (seat.Account?.Hat != null) player["SelectedItems"] = new JObject { { "hat", seat.Account.Hat } };
            return player;
        }
    }
}
