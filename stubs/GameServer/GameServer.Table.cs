// Stand-in for the game server: the table (ready, bots in the free seats, the game played by the project's rules code, leaving, table messages).
using System;
using System.Collections.Generic;
using System.Linq;
using gameLogic.eventArgs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageType = Assets.Multiplayer.MessageType;
using ActionDescription = model.ActionDescription;
using CallbackType = model.CallbackType;
using RoleType = model.RoleType;
using StateType = model.StateType;

namespace StandIns
{
    /// <summary>
    /// A game at a room's table: the project's rules (controller.Controller on model.Model with the Durak game, set up
    /// as the client's offline game sets them up), run in the engine's frames as the offline table runs them, whose
    /// every change goes to the players seated as the in-game messages the client reads.
    /// </summary>
    public sealed class ServerTable
    {
        internal ServerTable(string gameId) { GameId = gameId; }

        public string GameId { get; }
        internal model.Model Model { get; set; }
        internal controller.Controller Controller { get; set; }
        internal Action Ticker { get; set; }
        /// <summary>The actions each bot was last offered (dropped once any move is made), and when the bots may act.</summary>
        internal Dictionary<string, List<ActionDescription>> BotOffers { get; } = new Dictionary<string, List<ActionDescription>>();
        internal DateTime BotsMayAct { get; set; }
        internal List<string> Leavers { get; } = new List<string>();
        internal bool IsOver { get; set; }
    }

    public sealed partial class GameServer
    {
        /// <summary>How long a bot waits before acting, so its moves can be followed at the table.</summary>
        public static TimeSpan BotDelay { get; set; } = TimeSpan.FromMilliseconds(800);

        /// <summary>How long a public room waits for players before bots take its free seats.</summary>
        public static TimeSpan BotsJoinAfter { get; set; } = TimeSpan.FromSeconds(3);

        /// <summary>
        /// The seconds of a turn: the table's state tells them, and each seat offered moves has its turn timer restarted
        /// (ResetTurnTimer, StartTurnTimer), stopped once it is offered none (StopTurnTimer); nothing happens when it runs out.
        /// </summary>
        public static int TurnTimeout { get; set; } = 30;

        // The deal's sizes: the values the client's own offline game is set up with (ModelAdapter).
        private const int PlayerCardsCount = 6, MaxCardsInFirstBeat = 5, MaxCardsOnTable = 6, MaxPlayersCount = 6;
        private const string BotName = "Bot";
        private const string MoveCard = "MoveCard", Pass = "Pass", TakeAll = "TakeAll", TableZone = "Table", Deuce = "Deuce";

        private void AddTableHandlers()
        {
            OnSignedIn(MessageType.ReadyToPlay, ReadyToPlay);
            OnSignedIn(MessageType.ExitGame, (s, m) => LeaveRoom(s.Account, false));
            OnSignedIn(MessageType.ContinueGame, ContinueGame);
            OnSignedIn(MessageType.SendActionMessage, ActionMessage);
            OnSignedIn(MessageType.CompletedAction, ActionCompleted);
            _state.StopTablesHandler = () => { foreach (var room in _state.Rooms.Where(r => r.Table != null)) StopTable(room.Table); };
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

        /// <summary>
        /// A public room still waiting for players after <see cref="BotsJoinAfter"/> gets bots in its free seats (the
        /// client offers "ready" only at a full table).
        /// </summary>
        private void FillWithBotsLater(ServerRoom room)
        {
            if (room.IsPrivate) return;
            System.Threading.Tasks.Task.Delay(BotsJoinAfter).ContinueWith(_ =>
            {
                lock (_state)
                    if (!_closed && _state.Rooms.Contains(room) && room.Table == null && room.Humans.Any()) FillWithBots(room);
            });
        }

        /// <summary>Bots, each ready at once, take the room's free seats.</summary>
        private void FillWithBots(ServerRoom room)
        {
            bool wasFull = room.IsFull;
            while (!room.IsFull)
            {
                var index = room.FreeIndex();
                var bot = new ServerSeat { PlayerId = "bot" + _state.NextId(), Name = BotName + index, Index = index, IsReady = true };
                room.Seats.Add(bot);
                var roomJson = RoomJson(room);
                foreach (var human in room.Humans)
                {
                    human.Account.Session?.Send(MessageType.ServerAddedClientToGame, new JObject { { "Player", PlayerJson(bot) }, { "Room", roomJson } });
                    human.Account.Session?.Send(MessageType.ReadyToPlay, new JObject { { "PlayerId", bot.PlayerId } });
                }
            }
            if (!room.IsPrivate && !wasFull) ToLobby(MessageType.LobbyRoomAllSlotsAreOccupied, new JObject { { "RoomId", room.Id } });
        }

        private void StartGame(ServerRoom room)
        {
            FillWithBots(room);
            var table = new ServerTable(_state.NextId());
            var parameters = new gameLogic.durak.DurakParameters
            {
                CardsCount = room.CardsCount, InitialPlayersCount = room.PlayersExpected, GameId = table.GameId, GameName = "durak",
                GameKind = room.GameKind, BetAmount = room.Bet, PlayerCardsCount = PlayerCardsCount, MaxCardsInFirstBeat = MaxCardsInFirstBeat,
                MaxCardsOnTable = MaxCardsOnTable, MaxPlayersCount = MaxPlayersCount
            };
            table.Model = new model.Model(parameters);
            table.Controller = new controller.Controller(TurnTimeout, table.GameId, table.Model);
            room.Table = table;
            foreach (var seat in room.Seats) seat.IsReady = seat.IsBot;
            Listen(room, table);

            var players = new logic.List<model.Player>();
            // The rules name the fool in their end-of-game reason; a bot goes by "Bot" and its seat, as the offline table names its bots.
            foreach (var seat in room.Seats.OrderBy(s => s.Index))
                players.Add(new model.Player(seat.PlayerId, seat.IsBot ? BotName + seat.Index : seat.Account.Name ?? string.Empty) { RoomIndex = seat.Index });
            table.Controller.StartNewGameAsync(players, room.LastFoolId).then<bool>(started =>
            {
                if (started) table.Controller.SetCreateActionsAvailability(true);
                else Write("table " + table.GameId + " did not start");
                return started;
            });
            table.Ticker = () => Tick(room, table);
            UnityEngine.Engine.FrameUpdated += table.Ticker;
        }

        /// <summary>Turns the rules' callbacks into the in-game messages, and lets the game go on where the client's offline table would.</summary>
        private void Listen(ServerRoom room, ServerTable table)
        {
            var model = table.Model;
            Action<string, Action<logic.EventArgs>> on = (key, handler) =>
                model.AddCallback(key, args =>
                {
                    lock (_state) if (!table.IsOver) handler(args);
                    return logic.Promise<logic.EventArgs>.resolve(args);
                }, new haxe.lang.Null<bool>(false, true));

            on(CallbackType.TableSetupFinished, args =>
            {
                var state = ((TableSetupFinishedEventArgs)args).State;
                foreach (var seat in room.Humans)
                    seat.Account.Session?.Send(MessageType.ServerFinishedTableSetup, new JObject { { "State", StateJson(state, seat.PlayerId) } });
                table.Controller.SetCreateActionsAvailability(true);
            });
            on(CallbackType.ElementMoved, args =>
            {
                var e = (ElementMovedEventArgs)args;
                ToTable(room, MessageType.ElementMoved, new JObject
                {
                    { "ZoneFrom", e.ZoneFrom }, { "ZoneTo", e.ZoneTo }, { "Author", e.Author ?? string.Empty }, { "Element", ElementJson(e.Element) },
                    { "Round", model.GetCurrentRound() }
                });
            });
            on(CallbackType.ElementReturned, args =>
            {
                var e = (ElementMovedEventArgs)args;
                ToTable(room, MessageType.ElementReturned, new JObject { { "ZoneFrom", e.ZoneFrom }, { "ZoneTo", e.ZoneTo }, { "Author", e.Author ?? string.Empty }, { "Element", ElementJson(e.Element) } });
            });
            on(CallbackType.SubzonesChanged, args =>
            {
                var e = (SubzonesChangedEventArgs)args;
                if (e.NewSubzones != null && e.NewSubzones.Count > 0)
                    ToTable(room, MessageType.SubzonesCreated, new JObject { { "ZoneName", e.ZoneName }, { "Subzones", new JArray(e.NewSubzones.Select(ZoneJson)) }, { "Round", model.GetCurrentRound() } });
                if (e.OldSubzones != null && e.OldSubzones.Count > 0)
                    ToTable(room, MessageType.SubzonesRemoved, new JObject { { "ZoneName", e.ZoneName }, { "Subzones", new JArray(e.OldSubzones.Select(ZoneJson)) }, { "Round", model.GetCurrentRound() } });
            });
            on(CallbackType.RoundStarted, args => ToTable(room, MessageType.RoundStarted, new JObject { { "Round", int.Parse(((StringDataEventArgs)args).Data) } }));
            on(CallbackType.RoundEnded, args =>
            {
                var reason = ((StringDataEventArgs)args).Data;
                ToTable(room, MessageType.RoundEnded, new JObject { { "Reason", reason ?? string.Empty } });
                table.Controller.RoundEnded(reason);
                table.Controller.EndRoundPreparationsFinished();
            });
            on(CallbackType.RoundEndingFinished, args => table.Controller.SetCreateActionsAvailability(true));
            on(CallbackType.PlayerLeaveTheGame, args =>
            {
                var e = (PlayerLeaveGameEventArgs)args;
                ToTable(room, MessageType.PlayerLeaveGame, new JObject { { "PlayerId", e.PlayerId }, { "IsSurrender", e.IsSurrender } });
            });
            on(CallbackType.PlayerFinishedGame, args =>
            {
                var e = (PlayerFinishedGameEventArgs)args;
                ToTable(room, MessageType.PlayerFinished, new JObject { { "FinishedPlayer", FinishedJson(e.FinishedPlayer) }, { "AdditionalChips", e.AdditionalChips } });
            });
            on(CallbackType.MessageSended, args =>
            {
                var e = (SendMessageEventArgs)args;
                ToTable(room, MessageType.SendActionMessage, new JObject { { "ActionMessage", e.Message ?? string.Empty }, { "Sender", e.Player.Id } });
            });
            on(CallbackType.GameEnded, args => EndGame(room, table, (GameEndedEventArgs)args));
            foreach (var seat in room.Seats)
            {
                var playerId = seat.PlayerId;
                on(CallbackType.PlayerRoleChanged + playerId, args => ToTable(room, MessageType.PlayerRoleChanged, new JObject { { "Player", TablePlayerJson(((PlayerRoleChangedEventArgs)args).Player) } }));
                on(playerId + model.ActionDescriptionCallbackKey, args =>
                {
                    var actions = ((PlayerActionsEventArgs)args).Actions ?? new logic.List<ActionDescription>();
                    var current = room.Seat(playerId);
                    if (current == null || table.Leavers.Contains(playerId)) return;
                    var timer = new JObject { { "PlayerId", playerId } };
                    if (actions.Count > 0) ToTable(room, MessageType.ServerResetTurnTimer, timer);
                    ToTable(room, actions.Count > 0 ? MessageType.ServerStartTurnTimer : MessageType.ServerStopTurnTimer, timer);
                    if (current.IsBot)
                    {
                        table.BotOffers[playerId] = actions.ToList();
                        table.BotsMayAct = DateTime.UtcNow + BotDelay;
                    }
                    else current.Account.Session?.Send(MessageType.UpdateActions, new JObject { { "Actions", new JArray(actions.Select(ActionJson)) } });
                });
            }
        }

        /// <summary>One engine frame of the table: the controller's step, then, with no move waiting, a bot's move.</summary>
        private void Tick(ServerRoom room, ServerTable table)
        {
            lock (_state)
            {
                if (table.IsOver || room.Table != table) return;
                try
                {
                    table.Controller.Update();
                    if (table.Controller._completedActions.Count > 0 || table.BotOffers.Count == 0 || DateTime.UtcNow < table.BotsMayAct) return;
                    var move = table.BotOffers.Select(o => BotAction(table, o.Key, o.Value)).FirstOrDefault(a => a != null);
                    // Nobody moves of his own accord while no player is asked: the first bot asked takes its first choice.
                    if (move == null && room.Humans.All(s => table.Model.GetPlayerActions(s.PlayerId) == null || table.Model.GetPlayerActions(s.PlayerId).Count == 0))
                        move = table.BotOffers.Values.Where(o => o.Count > 0).Select(o => o[0]).FirstOrDefault();
                    if (move != null) Submit(table, move);
                }
                catch (Exception e)
                {
                    Write("table " + table.GameId + " failed: " + e);
                    StopTable(table);
                }
            }
        }

        /// <summary>A move goes to the controller; every list offered before it is spent.</summary>
        private static void Submit(ServerTable table, ActionDescription action)
        {
            table.BotOffers.Clear();
            table.Controller.ActionCompleted(action);
        }

        /// <summary>
        /// A bot's plain play, cheapest card first (other suits before trumps, then by value): the defender covers or
        /// takes all; an attacker leads on an empty table, throws in cards of other suits than the trump, else passes.
        /// </summary>
        private static ActionDescription BotAction(ServerTable table, string botId, List<ActionDescription> actions)
        {
            var data = table.Model._dataAccessLayer;
            var bot = data.GetPlayerById(botId);
            if (bot == null || actions.Count == 0) return null;
            var trump = data.GetGameData("Trump");
            var cards = actions.Where(a => a.ActionType == MoveCard && a.ElementToMove != null && !a.ElementToMove.IsEmpty)
                .OrderBy(a => CardSuit(a) == trump ? 1 : 0).ThenBy(CardValue).ToList();
            Func<string, ActionDescription> of = type => actions.FirstOrDefault(a => a.ActionType == type);
            if (bot.Roles.Contains(RoleType.Defender)) return cards.FirstOrDefault() ?? of(TakeAll);
            var tableZone = data.GetZoneByName(TableZone);
            if (tableZone == null || tableZone.IsEmpty) return cards.FirstOrDefault();
            return cards.FirstOrDefault(a => CardSuit(a) != trump) ?? of(Pass);
        }

        private static string CardSuit(ActionDescription action)
        {
            string suit;
            return action.ElementToMove.Parameters.TryGetValue("Suit", out suit) ? suit : null;
        }

        private static readonly string[] CardValues = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

        private static int CardValue(ActionDescription action)
        {
            string value;
            return action.ElementToMove.Parameters.TryGetValue("Value", out value) ? Array.IndexOf(CardValues, value) : -1;
        }

        /// <summary>
        /// A player's move: taken only when it is one the rules offer him (the card, its zone and, for a card laid on
        /// the table, the table or one of its places), then handed to the controller.
        /// </summary>
        private void ActionCompleted(Session session, JObject message)
        {
            var account = session.Account;
            var room = account.Room;
            var table = room?.Table;
            if (table == null || table.IsOver) return;
            JObject action;
            try { action = JObject.Parse((string)message["Action"] ?? string.Empty); }
            catch (JsonException) { return; }
            var type = (string)action["ActionType"];
            var zoneTo = (string)action["ZoneTo"];
            var element = ParseElement((string)action["ElementToMove"]);
            var offered = table.Model.GetPlayerActions(account.Id) ?? new logic.List<ActionDescription>();
            var match = offered.FirstOrDefault(a => a.ActionType == type && a.PlayerId == account.Id
                && (element == null ? a.ElementToMove == null || a.ElementToMove.IsEmpty : a.ElementToMove != null && a.ElementToMove.Equals(element) && a.ZoneFrom == (string)action["ZoneFrom"]));
            if (match == null) { Write("refused action " + type + " of " + account.Id); return; }
            if (element != null && zoneTo != match.ZoneTo)
            {
                var zone = table.Model._dataAccessLayer.GetZoneByName(match.ZoneTo);
                if (zone == null || !zone.Subzones.Any(s => s.Name == zoneTo)) { Write("refused action " + type + " of " + account.Id + " to " + zoneTo); return; }
                match = ActionDescription.InstanceWithElement(match.ActionType, match.ElementToMove, match.ZoneFrom, zoneTo, match.PlayerId, match.Round);
            }
            Submit(table, match);
        }

        private static model.Element ParseElement(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            JObject parsed;
            try { parsed = JObject.Parse(json); }
            catch (JsonException) { return null; }
            if (!parsed.HasValues) return null;
            var parameters = new logic.Dictionary<string, string>();
            foreach (var p in parsed) parameters.Add(p.Key, (string)p.Value);
            return new model.Element(parameters);
        }

        /// <summary>
        /// Ends the game: the fool (the last placed, unless the game ended in a draw) and every leaver pay the bet,
        /// shared among the others; the players hear GameEnded with their prizes and their chips, and the room fills
        /// again for the next game.
        /// </summary>
        private void EndGame(ServerRoom room, ServerTable table, GameEndedEventArgs e)
        {
            var finished = (e.PlayersInfo ?? new logic.List<model.FinishedPlayerInfo>()).OrderBy(p => p.Position).ToList();
            var fool = e.Reason == Deuce || finished.Count < 2 ? null : finished[finished.Count - 1];
            var winners = finished.Where(p => p != fool && !table.Leavers.Contains(p.Id)).ToList();
            long pot = (long)room.Bet * ((fool != null ? 1 : 0) + table.Leavers.Count);
            long share = winners.Count > 0 ? pot / winners.Count : 0;
            // The ladder (chips won, as GetLadderLeaderboard ranks it) before the game, for the results' rank window.
            var ladder = finished.Select(p => room.Seat(p.Id)?.Account).Where(a => a != null).ToDictionary(a => a.Id, a => (Rank: LadderRank(a), Score: a.MoneyWin));
            foreach (var info in finished)
            {
                long prize = info == fool ? -room.Bet : table.Leavers.Contains(info.Id) ? 0 : share;
                info.Prize = prize.ToString();
                var account = room.Seat(info.Id)?.Account;
                if (account == null || table.Leavers.Contains(info.Id)) continue;
                account.Chips = Math.Max(0, account.Chips + prize);
                account.Games++;
                if (info == fool) account.Loses++;
                else if (fool != null) account.Wins++;
                if (prize > 0) account.MoneyWin += prize;
            }
            foreach (var info in finished.Where(p => ladder.ContainsKey(p.Id) && !table.Leavers.Contains(p.Id)))
            {
                var account = room.Seat(info.Id).Account;
                info.LadderPrevRank = ladder[info.Id].Rank;
                info.LadderRank = LadderRank(account);
                info.LadderScore = (int)account.MoneyWin;
                info.LadderDelta = (int)(account.MoneyWin - ladder[info.Id].Score);
                info.LadderProcess = info.LadderSuccess = true;
            }
            room.LastFoolId = fool?.Id;
            ToTable(room, MessageType.GameEnded, new JObject { { "Reason", e.Reason ?? string.Empty }, { "FinishedPlayersInfo", new JArray(finished.Select(FinishedJson)) } });
            foreach (var seat in room.Humans) SendChips(seat.Account);
            StopTable(table);
            room.Table = null;
            room.Seats.RemoveAll(s => table.Leavers.Contains(s.PlayerId));
            foreach (var seat in room.Seats) seat.IsReady = seat.IsBot;
            if (!room.Humans.Any()) CloseRoom(room);
        }

        private static void StopTable(ServerTable table)
        {
            table.IsOver = true;
            if (table.Ticker != null) UnityEngine.Engine.FrameUpdated -= table.Ticker;
        }

        /// <summary>A player leaves a game in progress: he pays the bet, the rules take him out, and a room left to bots closes.</summary>
        private void LeaveTable(ServerRoom room, ServerSeat seat)
        {
            var table = room.Table;
            if (!table.Leavers.Contains(seat.PlayerId))
            {
                table.Leavers.Add(seat.PlayerId);
                var account = seat.Account;
                account.Chips = Math.Max(0, account.Chips - room.Bet);
                account.Games++;
                account.Loses++;
                SendChips(account);
                table.Controller.PlayerDisconnectedAsync(seat.PlayerId, true);
            }
            seat.Account = null;
            if (!room.Humans.Any())
            {
                StopTable(table);
                room.Table = null;
                CloseRoom(room);
            }
        }

        /// <summary>Back into a game after a reconnect: the table as it stands, or NoGameToContinue.</summary>
        private void ContinueGame(Session session, JObject message)
        {
            var account = session.Account;
            var table = account.Room?.Table;
            if (table == null || table.IsOver || table.GameId != (string)message["GameId"] || table.Leavers.Contains(account.Id))
            {
                session.Send(MessageType.NoGameToContinue, new JObject());
                return;
            }
            var leavers = new logic.List<string>();
            leavers.AddRange(table.Leavers);
            table.Model.PrepareGameStateDataAsync(leavers).then<bool>(state =>
            {
                session.Send(MessageType.ContinueGame, new JObject { { "State", StateJson(state, account.Id) }, { "Time", GameServerState.Now }, { "Leavers", new JArray(table.Leavers) } });
                var offered = table.Model.GetPlayerActions(account.Id);
                if (offered != null && offered.Count > 0) session.Send(MessageType.UpdateActions, new JObject { { "Actions", new JArray(offered.Select(ActionJson)) } });
                return true;
            });
            ToTable(account.Room, MessageType.PlayerContinueGame, new JObject { { "PlayerId", account.Id } });
        }

        /// <summary>An emote or phrase from the table, passed to everyone seated.</summary>
        private void ActionMessage(Session session, JObject message)
        {
            var room = session.Account.Room;
            if (room == null) return;
            ToTable(room, MessageType.SendActionMessage, new JObject { { "ActionMessage", (string)message["ActionMessage"] ?? string.Empty }, { "Sender", session.Account.Id } });
        }

        private static void ToTable(ServerRoom room, string messageType, JObject text)
        {
            foreach (var seat in room.Humans) seat.Account.Session?.Send(messageType, (JObject)text.DeepClone());
        }

        // The rules' objects as the client's JsonParser reads them.

        private static JObject ElementJson(model.Element element)
        {
            var json = new JObject();
            if (element?.Parameters != null) foreach (var p in element.Parameters) json[p.Key] = p.Value;
            return json;
        }

        private static JObject ZoneJson(model.Zone zone)
        {
            return new JObject { { "Name", zone.Name }, { "ElementType", zone.ElementType ?? string.Empty }, { "ElementsVisibility", zone.ElementsVisibility ?? string.Empty } };
        }

        private static JObject ActionJson(ActionDescription action)
        {
            var json = new JObject { { "ActionType", action.ActionType }, { "PlayerId", action.PlayerId }, { "Round", action.Round } };
            if (action.ElementToMove != null && !action.ElementToMove.IsEmpty)
            {
                json["ElementToMove"] = ElementJson(action.ElementToMove);
                json["ZoneFrom"] = action.ZoneFrom;
                json["ZoneTo"] = action.ZoneTo;
            }
            return json;
        }

        private static JObject TablePlayerJson(model.Player player)
        {
            var json = new JObject
            {
                { "Id", player.Id }, { "RoomIndex", player.RoomIndex }, { "Roles", new JArray(player.Roles ?? new logic.List<string>()) },
                { "Zones", new JObject((player.Zones ?? new logic.Dictionary<string, string>()).Select(z => new JProperty(z.Key, z.Value))) },
                { "Avatars", new JObject() }
            };
            if (!string.IsNullOrEmpty(player.Name)) json["Name"] = player.Name;
            if (player.State != null) json["State"] = player.State;
            if (player.GameId != null) json["GameId"] = player.GameId;
            return json;
        }

        private static JObject FinishedJson(model.FinishedPlayerInfo info)
        {
            var json = new JObject
            {
                { "Position", info.Position }, { "Id", info.Id }, { "Avatars", new JObject() }, { "Prize", info.Prize ?? "0" }, { "LadderScore", info.LadderScore },
                { "LadderDelta", info.LadderDelta }, { "LadderPrevRank", info.LadderPrevRank }, { "LadderRank", info.LadderRank },
                { "LadderProcess", info.LadderProcess }, { "LadderSuccess", info.LadderSuccess }
            };
            if (!string.IsNullOrEmpty(info.Name)) json["Name"] = info.Name;
            return json;
        }

        /// <summary>The table as one player sees it (only his own actions).</summary>
        private static JObject StateJson(model.GameDataState state, string playerId)
        {
            var elements = new JArray();
            if (state.Elements != null)
                foreach (var zone in state.Elements)
                    elements.Add(new JObject { { "ZoneName", zone.Key }, { "Elements", new JArray(zone.Value.Select(ElementJson)) } });
            var json = new JObject
            {
                { "GameId", state.GameId }, { "GameKind", state.GameKind ?? string.Empty }, { "Round", state.CurrentRound }, { "Bet", state.Bet },
                { "Zones", new JArray((state.Zones ?? new logic.List<model.Zone>()).Select(ZoneJson)) },
                { "Players", new JArray((state.Players ?? new logic.List<model.Player>()).Select(TablePlayerJson)) },
                { "TimeLeft", state.TurnTimerTimeLeft }, { "TurnTimeout", state.TurnTimeout },
                { "TableSubzones", new JArray((state.TableSubzones ?? new logic.List<model.Zone>()).Select(ZoneJson)) },
                { "CardsCount", state.CardsCount }, { "PlayersCount", state.PlayersCount },
                { "Actions", new JArray((state.Actions ?? new logic.List<ActionDescription>()).Where(a => a.PlayerId == playerId).Select(ActionJson)) },
                { "Elements", elements },
                { "NeedToStartTimeout", new JArray((state.NeedToStartTimeout ?? new logic.Dictionary<string, bool>()).Select(n => new JObject { { "PlayerId", n.Key }, { "NeedToStart", n.Value } })) },
                { "LastPlayersAction", new JArray((state.LastPlayersAction ?? new logic.Dictionary<string, string>()).Select(n => new JObject { { "PlayerId", n.Key }, { "LastAction", n.Value } })) }
            };
            if (state.Trump != null) json["Trump"] = state.Trump;
            return json;
        }
    }
}
