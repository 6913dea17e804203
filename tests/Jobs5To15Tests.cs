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
    /// Jobs 6 and 12 run from the program's start (Host.Program.Boot): once the lobby is reached the test acts as the
    /// player through the lobby's own methods that its views are wired to, and checks the server stand-in's state (job 5,
    /// a listed table joined, runs through the table list's rows, and job 6's table created through the new game screen:
    /// NotifyTests; jobs 11 and 12 through the social screen: SocialTests).
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class Jobs5To15Tests
    {
        private readonly ITestOutputHelper _output;

        public Jobs5To15Tests(ITestOutputHelper output)
        {
            _output = output;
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

        /// <summary>
        /// Job 12's edit and delete, which no chat view offers (`--job chat` runs the rest through the screens): through the
        /// controller's calls, the player's message sent, edited, the friend's marked read, the history read, his deleted.
        /// </summary>
        [Fact]
        public void ChatMessageSentEditedReadListedAndDeleted()
        {
            var state = new GameServerState();
            var pal = state.CreateAccount("Pal");
            ServerAccount me = null;
            ServerChat chat = null;
            ServerChatMessage mine = null, his = null;
            Assets.Multiplayer.EventArguments.Social.SocialChatHistoryEventArgs history = null;
            var mc = (Func<MultiplayerController>)(() => MultiplayerController.Instance);
            var steps = Steps(
                (r => { me = state.Accounts[r.PlayerId]; me.Friends.Add(pal.Id); pal.Friends.Add(me.Id); mc().SendMessage(pal.Id, null, "hello"); },
                 () => (chat = state.Chats.Values.FirstOrDefault(c => c.Users.Contains(me.Id))) != null && (mine = chat.Messages.FirstOrDefault(m => m.From == me.Id)) != null),
                (r => mc().EditMessage(chat.Id, mine.Id, "hello, Pal"),
                 () => mine.Text == "hello, Pal"),
                // The friend answers, as his own SendMessage would leave it.
                (r => { his = new ServerChatMessage { Id = "m-of-pal", From = pal.Id, Time = GameServerState.Now, Text = "hi" }; chat.Messages.Add(his); mc().MarkReadMessage(chat.Id, his.Id); },
                 () => his.IsRead),
                (r => { Social.SocialModel.Instance.AddCallback("ChatHistory", e => history = (Assets.Multiplayer.EventArguments.Social.SocialChatHistoryEventArgs)e, false); mc().GetChatHistory(chat.Id, 0); },
                 () => history != null),
                (r => mc().DeleteMessage(chat.Id, mine.Id),
                 () => !chat.Messages.Contains(mine)));

            var result = Run(state, steps);

            Assert.Equal(5, result.StepsDone);
            Assert.True(history.IsSuccess);
            Assert.Equal(chat.Id, history.ChatId);
            Assert.Equal(2, history.ChatHistory.MessagesCount);
            Assert.Equal(new[] { his }, chat.Messages);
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
            public bool Failed;
            /// <summary>The room the player sat in when the job ended (the stop closes rooms).</summary>
            public ServerRoom Room;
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
            return script.Outcome;
        }

        private static bool Seated(Outcome outcome, ServerRoom room)
        {
            if (room == null) return false;
            outcome.Room = room;
            return true;
        }

        private static ServerRoom RoomOf(GameServerState state, string playerId)
        {
            return playerId == null ? null : state.Rooms.FirstOrDefault(r => r.Seat(playerId) != null);
        }
    }
}
