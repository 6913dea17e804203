using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Multiplayer;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using Zentenex.Architecture.BaseClasses;

namespace Host
{
    /// <summary>
    /// The social jobs run once the lobby is reached (`--job NAME`): the player's taps and the other players' requests
    /// (simulated players, <see cref="RemotePlayer"/>), frame by frame, and a last line "job NAME done: ..." or
    /// "job NAME failed: ..." telling what the server stand-in and the client hold.
    /// </summary>
    public static class SocialJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string AnswerDialog = "Assets.Scripts.GameTableUI.Views.Views.Shared.AnswerInviteToRoom.AnswerInviteToRoomDialog";
        private static readonly Assembly Game = typeof(MultiplayerController).Assembly;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            options.ServerState = options.ServerState ?? new GameServerState();
            switch (name)
            {
                case "room-invite":
                    options.AfterLobby = Steps(RoomInvite(options.ServerState, options.Report), "room-invite", options.Report);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A job's steps in turn, each an action once its condition has held for a quarter of a second (checked once a frame
        /// under the server's lock; a view just shown wires its buttons in its first frames); the job fails when a step
        /// waits longer than 15 seconds.
        /// </summary>
        private static Func<BootResult, bool> Steps(List<Step> steps, string job, Action<string> report)
        {
            int index = 0, waited = 0, held = 0;
            return result =>
            {
                if (index >= steps.Count) return false;
                bool ready;
                lock (GameServer.Sync) ready = steps[index].Ready(result);
                held = ready ? held + 1 : 0;
                if (held < 15)
                {
                    if (++waited < 900) return true;
                    report($"job {job} failed waiting for: {steps[index].What}");
                    return false;
                }
                string line;
                lock (GameServer.Sync) line = steps[index].Act(result);
                if (line != null) report(line);
                index++;
                waited = held = 0;
                return index < steps.Count;
            };
        }

        /// <summary>One step of a job: what it waits for, the condition, and the action (which returns the line to report, or null).</summary>
        private sealed class Step
        {
            public readonly string What;
            public readonly Func<BootResult, bool> Ready;
            public readonly Func<BootResult, string> Act;

            public Step(string what, Func<BootResult, bool> ready, Func<BootResult, string> act)
            {
                What = what;
                Ready = ready;
                Act = act;
            }
        }

        private static ServerAccount Me(GameServerState state, BootResult result)
        {
            return result.PlayerId == null ? null : state.Accounts.TryGetValue(result.PlayerId, out var me) ? me : null;
        }

        /// <summary>The notice over every screen (NotificationsController's first child), while it shows this kind from this player.</summary>
        private static Notification Shown(string type, ServerAccount from)
        {
            if (!NotificationsController.IsInitialized) return null;
            var notice = NotificationsController.Instance.transform.GetChild(0).GetComponent<Notification>();
            return notice.IsShown && notice.Data?.Type == type && notice.Data.PlayerInfo?.PlayerId == from.Id ? notice : null;
        }

        /// <summary>
        /// True once the lobby's table list, or the sign-in offer over it (which stays until a sign-in), is the screen on
        /// top; until then the player presses the back key (Escape) every other frame, closing the dialogs the lobby opens
        /// on entry one by one (a notification due while the next league's dialog is on top is dropped); it holds once
        /// nothing more has opened for three seconds.
        /// </summary>
        private static bool BackToLobby()
        {
            _atLobbyFor = AtLobby() ? _atLobbyFor + 1 : 0;
            return _atLobbyFor > 180;
        }

        private static int _atLobbyFor;

        private static bool AtLobby()
        {
            var current = NavigationController.IsInitialized ? NavigationController.Instance.CurrentView : null;
            bool atLobby = current != null && (current.MapName == "SelectTableActivity" || current.MapName == "AuthenticationActivity");
            UnityEngine.Input.SimulateKey(KeyCode.Escape, !atLobby && Time.frameCount % 2 == 0);
            return atLobby;
        }

        private static bool IsShown(Component view)
        {
            return view is UIView v && v.ViewState == UIView.State.Shown;
        }

        /// <summary>The button in the view's field, while it is on screen and can be pressed; else null.</summary>
        private static UnityEngine.UI.Button Button(Component view, string buttonField)
        {
            var button = view == null ? null : view.GetType().GetField(buttonField, Members).GetValue(view) as UnityEngine.UI.Button;
            return button != null && button.gameObject.activeInHierarchy && button.interactable ? button : null;
        }

        /// <summary>Taps a button the view wires itself (in its code), once it is on screen and can be pressed.</summary>
        private static bool Tap(Component view, string buttonField)
        {
            var button = Button(view, buttonField);
            if (button != null) User.Tap(button.gameObject);
            return button != null;
        }

        /// <summary>A view's scene object built as its scene or prefab holds it, with blank placeholders for its references.</summary>
        private static Component Build(string typeName, string avatar, params string[] fields)
        {
            var go = new GameObject(typeName.Substring(typeName.LastIndexOf('.') + 1), typeof(RectTransform));
            go.SetActive(false);
            var view = go.AddComponent(Game.GetType(typeName));
            Placeholders.Fill(view, fields);
            if (avatar != null) Scenes.AvatarIcon(view, avatar);
            go.SetActive(true);
            return view;
        }

        /// <summary>
        /// Job 13. A friend (a simulated player, Pal) sits at his table waiting for players; another (Mate) is online in
        /// the lobby. Both ask the player to be friends: the notice shows each request and its accept makes them friends.
        /// Pal invites the player to his table: the notice shows it, declining opens the answer dialog, whose "no" tells Pal.
        /// Pal invites him again: accepting from the notice seats him at Pal's table and tells Pal "ok". At the table the
        /// player invites his friends as the table's friends block does: its "invite all" (RoomInviteAllAvailable) and a
        /// friend's invite button (RoomInvite) each reach Mate, the one friend still free.
        /// </summary>
        private static List<Step> RoomInvite(GameServerState state, Action<string> report)
        {
            var pal = state.CreateAccount("Pal");
            var mate = state.CreateAccount("Mate");
            var room = new ServerRoom("room-of-" + pal.Id) { PlayersExpected = 3, CardsCount = 36, GameKind = "Transfer", Bet = state.LeagueBets[0] };
            room.Seats.Add(new ServerSeat { PlayerId = pal.Id, Name = pal.Name, Account = pal });
            pal.Room = room;
            state.Rooms.Add(room);
            RemotePlayer palClient = null, mateClient = null;
            ServerAccount me = null;
            Component header = null, holder = null;
            string friends = null, declined = null, accepted = null;
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => (me = Me(state, r)) != null && SocialModel.Instance.WasDataValidationCompleted && BackToLobby(), r =>
                {
                    palClient = new RemotePlayer(pal, state);
                    mateClient = new RemotePlayer(mate, state);
                    return "others: Pal and Mate come online";
                }),
                new Step("Pal and Mate signed in", r => pal.IsOnline && mate.IsOnline, r =>
                {
                    palClient.Send("SendInvite", new JObject { { "To", me.Id } });
                    mateClient.Send("SendInvite", new JObject { { "To", me.Id } });
                    return "others: Pal and Mate ask the player to be friends";
                }),
                new Step("Pal's friend request shown", r => Shown("EvtInvite", pal) != null, r => { Shown("EvtInvite", pal).OnAcceptInviteToFriend(); return "user: accepts Pal's request on the notice"; }),
                new Step("Mate's friend request shown", r => Shown("EvtInvite", mate) != null, r => { Shown("EvtInvite", mate).OnAcceptInviteToFriend(); return "user: accepts Mate's request on the notice"; }),
                new Step("the client knows both friends", r => SocialModel.Instance.GetFriendDataById(pal.Id) != null && SocialModel.Instance.GetFriendDataById(mate.Id) != null, r =>
                {
                    friends = $"friends {pal.Name} {me.Friends.Contains(pal.Id)}, {mate.Name} {me.Friends.Contains(mate.Id)}";
                    palClient.Send("RoomInvite", new JObject { { "PlayerId", me.Id } });
                    return "others: Pal invites the player to his table";
                }),
                new Step("Pal's table invite shown", r => Shown("RoomInvite", pal) != null, r => { Shown("RoomInvite", pal).OnDeclineInviteToTable(); return "user: turns down the invite on the notice"; }),
                new Step("the answer dialog shown", r => IsShown(Hands.Find(AnswerDialog)), r => Tap(Hands.Find(AnswerDialog), "_noButton") ? "user: answers \"no\" in the answer dialog" : null),
                new Step("Pal heard the answer", r => palClient.Received("RoomInviteResult").Count == 1, r =>
                {
                    declined = $"declined from the answer dialog: server answer {room.Invites[me.Id].Item1}, Pal heard {palClient.Received("RoomInviteResult")[0]["result"]}";
                    palClient.Send("RoomInvite", new JObject { { "PlayerId", me.Id } });
                    return "others: Pal invites the player again";
                }),
                new Step("Pal's second invite shown", r => Shown("RoomInvite", pal) != null, r => { Shown("RoomInvite", pal).OnAcceptInviteToTable(); return "user: accepts the invite on the notice"; }),
                new Step("the player seated at Pal's table", r => room.Seat(me.Id) != null && palClient.Received("RoomInviteResult").Count == 2, r =>
                {
                    accepted = $"accepted from the notice: seated at {room.Id} with {room.Seats.Count} players, server answer {room.Invites[me.Id].Item1}, Pal heard {palClient.Received("RoomInviteResult")[1]["result"]}";
                    // The table's friends block and one friend's row, as the table's invite panel shows them.
                    header = Build("Assets.Scripts.GameTableUI.Views.Views.Shared.FriendsListGameUI.FriendsBlockTableHeader", null, "_blockNameLabel", "_inviteAllButton");
                    holder = Build("Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI.InviteToTableFriendHolder", "_avatar._avatar", "_inviteButton",
                        "_avatar._avatar", "_avatar._nameLabel", "_avatar._status._states", "_avatar._status._canvasGroups", "_avatar._vipObj");
                    holder.GetType().GetMethod("Repaint").Invoke(holder, new object[] { SocialModel.Instance.GetFriendDataById(mate.Id), InviteToTableStatus.NotSent });
                    return null;
                }),
                new Step("the friends block ready", r => Button(header, "_inviteAllButton") != null, r => Tap(header, "_inviteAllButton") ? "user: presses \"invite all\" in the table's friends block" : null),
                new Step("Mate invited", r => mateClient.Received("RoomInvite").Count == 1 && Button(holder, "_inviteButton") != null, r => Tap(holder, "_inviteButton") ? "user: presses Mate's invite button" : null),
                new Step("Mate invited again", r => mateClient.Received("RoomInvite").Count == 2, r =>
                {
                    var invites = mateClient.Received("RoomInvite");
                    report($"job room-invite done: {friends}; {declined}; {accepted}; Mate got {invites.Count} invites to {string.Join(", ", invites.Select(i => (string)i["room"]?["Id"]).Distinct())}, Pal {palClient.Received("RoomInvite").Count}");
                    palClient.Dispose();
                    mateClient.Dispose();
                    return null;
                }),
            };
        }
    }

    /// <summary>
    /// Another player's client, simulated: it signs in to the server stand-in over its own connection (PacketProtocol
    /// framing, as the game's client), sends requests as his client would and keeps the messages he receives.
    /// </summary>
    sealed class RemotePlayer : IDisposable
    {
        private readonly TcpClient _client = new TcpClient();
        private readonly Zentenex.Architecture.BaseClasses.PacketProtocol _protocol = new Zentenex.Architecture.BaseClasses.PacketProtocol(0);
        private readonly List<JObject> _received = new List<JObject>();

        public RemotePlayer(ServerAccount account, GameServerState state)
        {
            _client.Connect(GameServer.Address, GameServer.Port);
            _protocol.MessageArrived = bytes =>
            {
                var text = Encoding.UTF8.GetString(bytes);
                if (text == "ping") SendText("pong");
                else lock (_received) _received.Add(JObject.Parse(text));
            };
            new Thread(Receive) { IsBackground = true, Name = "RemotePlayer " + account.Name }.Start();
            Send("Authorization", new JObject { { "Access", state.IssueAccess(account) } });
        }

        public void Send(string messageType, JObject text)
        {
            SendText(new JObject { { "MessageType", messageType }, { "MessageText", text } }.ToString(Formatting.None));
        }

        /// <summary>The bodies of the messages of this type received so far.</summary>
        public List<JObject> Received(string messageType)
        {
            lock (_received) return _received.Where(m => (string)m["MessageType"] == messageType).Select(m => (JObject)m["MessageText"]).ToList();
        }

        public void Dispose() { _client.Close(); }

        private void SendText(string text)
        {
            var data = Zentenex.Architecture.BaseClasses.PacketProtocol.WrapMessage(Encoding.UTF8.GetBytes(text));
            lock (_client) _client.GetStream().Write(data, 0, data.Length);
        }

        private void Receive()
        {
            var buffer = new byte[65536];
            try
            {
                var stream = _client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    _protocol.DataReceived(buffer.Take(read).ToArray());
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
