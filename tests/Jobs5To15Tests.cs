using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer;
using Assets.Multiplayer.Rooms;
using Social = Assets.Multiplayer.Social;
using Assets.Scripts.UI.Views.Lobby.ManualTableSetup;
using Host;
using StandIns;
using Xunit;
using Xunit.Abstractions;

// The start's engine, singletons and fixed server port are shared by the process: test collections (StartTests' "Start",
// the "UnityEngine player loop", MultiplayerTests' model) must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 5 and 6 run from the program's start (Host.Program.Boot): once the lobby is reached the test acts as the
    /// player through the lobby's own methods that its views are wired to, and checks the server stand-in's state.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class Jobs5To15Tests
    {
        private readonly ITestOutputHelper _output;

        public Jobs5To15Tests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Job 5: the lobby lists the open rooms its filter lets through; clicking one seats the player in it.</summary>
        [Fact]
        public void LobbyListsFilteredRoomsAndClickingOneJoinsIt()
        {
            var state = new GameServerState();
            var open = OpenRoom(state, 36);
            var bigDeck = OpenRoom(state, 52);

            var result = Run(state, Click(open, null));

            Assert.Contains(open.Id, result.Boot.Rooms);
            Assert.DoesNotContain(bigDeck.Id, result.Boot.Rooms);
            Assert.Same(open, result.Room);
            Assert.Equal(2, result.Seats);
            Assert.Null(bigDeck.Seat(result.Boot.PlayerId));
        }

        /// <summary>Job 6: with no room to join, quick game creates a public room of the filter's rules and seats the player.</summary>
        [Fact]
        public void QuickGameCreatesARoomOfTheFilterRules()
        {
            var state = new GameServerState();
            var room = Run(state, Once(() => Lobby("BeginQuickGame"), state)).Room;

            Assert.NotNull(room);
            Assert.False(room.IsPrivate);
            Assert.Equal(2, room.PlayersExpected);
            Assert.Equal(36, room.CardsCount);
            Assert.Equal("Transfer", room.GameKind);
            Assert.Equal(state.LeagueBets[0], room.Bet);
        }

        /// <summary>Job 6: the private-table filter makes quick game create a private room, which the lobby does not list.</summary>
        [Fact]
        public void QuickGameWithThePrivateFilterCreatesAPrivateTable()
        {
            var state = new GameServerState();
            var room = Run(state, Once(() =>
            {
                RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.Accessibility, "Private");
                Lobby("BeginQuickGame");
            }, state)).Room;
            RoomFilterRules.ResetValues(RoomFilterRules.TypeFilter.Accessibility, "Public");

            Assert.NotNull(room);
            Assert.True(room.IsPrivate);
        }

        /// <summary>Job 6: a manual deal setup is sent with NewRoom and kept by the room.</summary>
        [Fact]
        public void ManualSetupIsSentWithTheNewRoom()
        {
            var state = new GameServerState();
            var data = new ManualSetupData
            {
                DeckCards = "6D;10C;6H", TrumpCard = "AS",
                PlayersCards = new List<string> { "8D;QS;QC;QD;7C;9H", "7D;10H;JH;QH;6C;8H" },
                PlayersRoles = new List<string> { "D", "A" }
            };
            var room = Run(state, Once(() =>
                Lobby("CreateNewRoomWithManualSetup", new Room("newRoom") { GameKind = "Throwing", CardsCount = 36, PlayersExpected = 2, Bet = (int)state.LeagueBets[0] }, data), state)).Room;

            Assert.NotNull(room);
            Assert.Equal("Throwing", room.GameKind);
            Assert.NotNull(room.ManualSetup);
            Assert.Equal("6D;10C;6H", (string)room.ManualSetup["DeckCards"]);
            Assert.Equal("AS", (string)room.ManualSetup["TrumpCard"]);
            Assert.Equal(2, room.ManualSetup["PlayersCards"].Count());
        }

        /// <summary>A room that fills after it was listed: the join is refused (room_is_full) and the client hears AttachToRoomFailed.</summary>
        [Fact]
        public void JoiningARoomThatFilledIsRefused()
        {
            var state = new GameServerState();
            var open = OpenRoom(state, 36);
            var result = Run(state, Click(open, () =>
                open.Seats.Add(new ServerSeat { PlayerId = "bot-late", Name = "Late", Index = 1 })));

            Assert.True(result.Failed, "no AttachToRoomFailed");
            Assert.Null(result.Room);
            Assert.Null(open.Seat(result.Boot.PlayerId));
        }

        /// <summary>A room closed after it was listed: the join is refused (room_not_found) and the client hears AttachToRoomFailed.</summary>
        [Fact]
        public void JoiningARoomThatIsGoneIsRefused()
        {
            var state = new GameServerState();
            var open = OpenRoom(state, 36);
            var result = Run(state, Click(open, () => state.Rooms.Remove(open)));

            Assert.True(result.Failed, "no AttachToRoomFailed");
            Assert.Null(result.Room);
        }

        /// <summary>
        /// Job 11: from the lobby, through the controller's calls the social views are wired to: find a player by his
        /// referral code (FindFriendDialog), send him a friend request, accept one request and decline another, remove a friend.
        /// </summary>
        [Fact]
        public void FriendsFoundByCodeRequestedAcceptedDeclinedAndRemoved()
        {
            var state = new GameServerState();
            var found = state.CreateAccount("Found");
            var asker = state.CreateAccount("Asker");
            var other = state.CreateAccount("Other");
            List<string> foundIds = null;
            ServerAccount me = null;
            var mc = (Func<MultiplayerController>)(() => MultiplayerController.Instance);
            var steps = Steps(
                (r => { me = state.Accounts[r.PlayerId]; Social.SocialModel.Instance.AddCallback("FindByReferralCode", e => foundIds = ((Assets.Multiplayer.EventArguments.Social.SocialIdsListEventArgs)e).Ids, false); mc().FindByReferralCode(found.ReferralCode); },
                 () => foundIds != null),
                (r => mc().SendInvite(foundIds[0]),
                 () => found.InvitesIn.Contains(me.Id) && me.InvitesOut.Contains(found.Id)),
                // Two players ask him to be friends, as their own SendInvite would leave it.
                (r => { foreach (var a in new[] { asker, other }) { a.InvitesOut.Add(me.Id); me.InvitesIn.Add(a.Id); } mc().AcceptInvite(asker.Id); },
                 () => me.Friends.Contains(asker.Id) && asker.Friends.Contains(me.Id)),
                (r => mc().DeclineInvite(other.Id),
                 () => !me.InvitesIn.Contains(other.Id) && !other.InvitesOut.Contains(me.Id)),
                (r => mc().RemoveFriend(asker.Id),
                 () => !me.Friends.Contains(asker.Id) && !asker.Friends.Contains(me.Id)));

            var result = Run(state, steps);

            Assert.Equal(5, result.StepsDone);
            Assert.Equal(new[] { found.Id }, foundIds);
            Assert.DoesNotContain(other.Id, me.Friends);
        }

        /// <summary>An unknown referral code finds nobody (FindFriendDialog then shows "no results").</summary>
        [Fact]
        public void AnUnknownFriendCodeFindsNobody()
        {
            var state = new GameServerState();
            state.CreateAccount("Someone");
            Assets.Multiplayer.EventArguments.Social.SocialIdsListEventArgs answer = null;
            var steps = Steps(
                (r => { Social.SocialModel.Instance.AddCallback("FindByReferralCode", e => answer = (Assets.Multiplayer.EventArguments.Social.SocialIdsListEventArgs)e, false); MultiplayerController.Instance.FindByReferralCode("NO-SUCH-CODE"); },
                 () => answer != null));

            var result = Run(state, steps);

            Assert.Equal(1, result.StepsDone);
            Assert.Empty(answer.Ids);
        }

        // ---- the player's part in the lobby ----

        /// <summary>Acts, then waits (checking the server's state under its lock) until the step's condition holds, in turn.</summary>
        private static Script Steps(params (Action<BootResult> act, Func<bool> done)[] steps)
        {
            var script = new Script();
            int index = 0;
            bool acted = false;
            script.Step = r =>
            {
                if (index >= steps.Length) return false;
                if (!acted)
                {
                    lock (GameServer.Sync) steps[index].act(r);
                    acted = true;
                    return true;
                }
                bool done;
                lock (GameServer.Sync) done = steps[index].done();
                if (done) { index++; acted = false; script.Outcome.StepsDone = index; }
                return true;
            };
            return script;
        }

        private sealed class Outcome
        {
            public BootResult Boot;
            public bool Failed;
            /// <summary>The room the player sat in when the job ended, and its seat count then (the stop closes rooms).</summary>
            public ServerRoom Room;
            public int Seats;
            public int StepsDone;
        }

        private sealed class Script
        {
            public Func<BootResult, bool> Step;
            public Outcome Outcome = new Outcome();
        }

        /// <summary>Does one thing in the lobby, then runs frames until done holds.</summary>
        private static Script Once(Action act, GameServerState state)
        {
            bool acted = false;
            var script = new Script();
            script.Step = r =>
            {
                if (!acted)
                {
                    MultiplayerModel.Instance.AddCallback("AttachToRoomFailed", e => script.Outcome.Failed = true, false);
                    act();
                    acted = true;
                    return true;
                }
                lock (GameServer.Sync) return !Seated(script.Outcome, RoomOf(state, r.PlayerId)) && !script.Outcome.Failed;
            };
            return script;
        }

        /// <summary>
        /// Asks the lobby for its list (LobbyManager.UpdateRooms, as the table list does when shown), then clicks the room
        /// as its table list does (LobbyManager.OnLobbyTableClicked), after an optional change to the server's state.
        /// </summary>
        private static Script Click(ServerRoom target, Action beforeClick)
        {
            Room listed = null;
            bool asked = false, clicked = false;
            var script = new Script();
            Action<EventArgs> onFailed = e => script.Outcome.Failed = true;
            script.Step = r =>
            {
                if (!asked)
                {
                    EventHandler onRooms = (s, e) =>
                    {
                        var list = e as GetRoomsEventArgs;
                        if (list != null) listed = list.Rooms.FirstOrDefault(x => x.Id == target.Id) ?? listed;
                    };
                    LobbyType.GetEvent("RoomChanged").AddEventHandler(LobbyType.GetProperty("Instance", Statics).GetValue(null), onRooms);
                    Lobby("UpdateRooms");
                    asked = true;
                    return true;
                }
                if (!clicked)
                {
                    if (listed == null) return true;
                    if (beforeClick != null) lock (GameServer.Sync) beforeClick();
                    Lobby("OnLobbyTableClicked", listed);
                    clicked = true;
                    return true;
                }
                // The lobby drops every AttachToRoomFailed handler as the table's scenes replace it; the answer is read there.
                if (!Listening(onFailed)) MultiplayerModel.Instance.AddCallback("AttachToRoomFailed", onFailed, false);
                lock (GameServer.Sync) return !Seated(script.Outcome, target.Seat(r.PlayerId) != null ? target : null) && !script.Outcome.Failed;
            };
            return script;
        }

        private static bool Listening(Action<EventArgs> handler)
        {
            var callbacks = (Dictionary<string, List<Action<EventArgs>>>)typeof(MultiplayerModel).GetField("_callbacks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MultiplayerModel.Instance);
            return callbacks.TryGetValue("AttachToRoomFailed", out var list) && list.Contains(handler);
        }

        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;
        private static readonly Type LobbyType = typeof(Room).Assembly.GetType("Assets.Scripts.UI.LobbyManager");

        /// <summary>Calls the lobby's method (LobbyManager is internal to the game's assembly) as its view's button does.</summary>
        private static void Lobby(string method, params object[] args)
        {
            var lobby = LobbyType.GetProperty("Instance", Statics).GetValue(null);
            LobbyType.GetMethods().Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(lobby, args);
        }

        private Outcome Run(GameServerState state, Script script)
        {
            var lines = new List<string>();
            var boot = Program.Boot(new BootOptions { Frames = 900, ServerState = state, Report = lines.Add, AfterLobby = script.Step });
            foreach (var line in lines.Concat(boot.Exceptions)) _output.WriteLine(line);
            Assert.True(boot.LobbyReached, "lobby not reached; scene " + boot.Scene + ", screen " + boot.Screen);
            Assert.Empty(boot.Exceptions);
            script.Outcome.Boot = boot;
            return script.Outcome;
        }

        /// <summary>Another player's public room, still filling, of the default filter's seats and kind.</summary>
        private static ServerRoom OpenRoom(GameServerState state, int cards)
        {
            var owner = state.CreateAccount("Owner" + cards);
            var room = new ServerRoom("room-of-" + owner.Id) { PlayersExpected = 2, CardsCount = cards, GameKind = "Transfer", Bet = state.LeagueBets[0] };
            room.Seats.Add(new ServerSeat { PlayerId = owner.Id, Name = owner.Name, Account = owner });
            owner.Room = room;
            state.Rooms.Add(room);
            return room;
        }

        private static bool Seated(Outcome outcome, ServerRoom room)
        {
            if (room == null) return false;
            outcome.Room = room;
            outcome.Seats = room.Seats.Count;
            return true;
        }

        private static ServerRoom RoomOf(GameServerState state, string playerId)
        {
            return playerId == null ? null : state.Rooms.FirstOrDefault(r => r.Seat(playerId) != null);
        }
    }
}
