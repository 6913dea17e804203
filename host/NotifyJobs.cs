using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Local notifications (job 15), quick game's join (job 6) and a listed table joined (job 5), run once the lobby is
    /// reached (`--job NAME`), with a last line "job NAME done: ..." telling what the client and the server stand-in hold.
    /// </summary>
    public static class NotifyJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly Game = typeof(Assets.Multiplayer.MultiplayerController).Assembly;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            switch (name)
            {
                case "local-notify":
                    ShopJobs.Select("free-chips", options);
                    options.AfterLobby = LocalNotify(options.AfterLobby, options.Report);
                    return true;
                case "quick-join":
                    options.ServerState = options.ServerState ?? new StandIns.GameServerState();
                    options.AfterLobby = QuickJoin(options.ServerState, options.Report);
                    return true;
                case "join":
                    options.ServerState = options.ServerState ?? new StandIns.GameServerState();
                    options.AfterLobby = SocialJobs.Steps(Join(options.ServerState), "join", options.Report);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Job 15's local notifications: the free-chips ad watched (job 17's steps) registers its reminder with the local
        /// notifications' manager; the game goes to the background for half a second, the manager schedules the reminder
        /// with the system (NotificationServices), and cancels it when the game comes back.
        /// </summary>
        private static Func<BootResult, bool> LocalNotify(Func<BootResult, bool> freeChips, Action<string> report)
        {
            bool watched = false;
            int frame = 0;
            string registered = null, scheduled = null;
            return result =>
            {
                if (!watched)
                {
                    watched = !freeChips(result);
                    return true;
                }
                if (++frame == 1)
                {
                    var manager = Services.LocalNotifications.LocalNotificationsManager.Instance;
                    var list = (IList)manager.GetType().GetField("_notifications", Members).GetValue(manager);
                    registered = string.Join(", ", list.Cast<Services.LocalNotifications.ILocalNotification>().Select(n => n.Id));
                    report("system: the game goes to the background");
                    Focus(false);
                }
                else if (frame == 30)
                {
                    scheduled = Scheduled();
                    report("system: the game comes back");
                    Focus(true);
                }
                else if (frame == 31)
                {
                    report($"job local-notify done: registered {registered}; in the background scheduled {scheduled}; back in the game scheduled {Scheduled()}");
                    return false;
                }
                return true;
            };
        }

        /// <summary>
        /// Job 6, quick game joining a table: another player's public room, still filling, of the quick game filter's rules
        /// is open on the server. The lobby's table list (<see cref="Scenes.TableList"/>) lists it; the player presses the play
        /// button on the list's league panel, and quick game joins that room (AttachToRoom) instead of creating one.
        /// </summary>
        private static Func<BootResult, bool> QuickJoin(StandIns.GameServerState state, Action<string> report)
        {
            var room = OpenRoom(state, "Owner", 36);
            int frame = 0, step = 0;
            Component list = null;
            string listed = null;
            return result =>
            {
                frame++;
                lock (StandIns.GameServer.Sync)
                {
                    if (step == 0 && frame > 40)
                    {
                        report("the lobby's table list is switched on and asks for its rooms");
                        list = ShowTableList();
                        step = 1;
                    }
                    else if (step == 1 && LobbyCall("get_ObtainRoomsCount") is Func<int> count && count() > 0)
                    {
                        listed = "rows " + count();
                        report("user: presses the play button");
                        User.Tap(((UnityEngine.UI.Button)Hands.Field(Hands.Field(list.GetComponentInChildren(Game.GetType("Assets.Scripts.UI.Lobby.SelectTabelActivityV2.LobbyLeaguesHolderV2")), "_leagueController"), "_playButton")).gameObject);
                        step = 2;
                    }
                    else if (step == 2 && room.Seat(result.PlayerId) != null)
                    {
                        report($"job quick-join done: the table list holds {listed}; quick game seated the player in {room.Id} ({room.Seats.Count} players: {Seats(room, result.PlayerId)}); " +
                               $"server rooms {state.Rooms.Count}, player's room {state.Accounts[result.PlayerId].Room?.Id}");
                        return false;
                    }
                }
                if (frame < 900)
                    return true;
                report($"job quick-join failed at step {step}: server rooms {state.Rooms.Count}");
                return false;
            };
        }

        /// <summary>
        /// Job 5, a listed table joined: two other players' open rooms of the filter's rules (and one of a 52-card deck,
        /// which the filter leaves out) are on the server. The lobby's table list lists them; the player taps the first
        /// room's table in its row (LobbyTableHolder's click -> LobbyTablesAdapterView -> LobbyManager.OnLobbyTableClicked)
        /// and is seated in it; he leaves the table by its back button. Back in the lobby the list shows the second room,
        /// which fills before the tap reaches the server: the join is refused (room_is_full, AttachToRoomFailed).
        /// </summary>
        private static List<SocialJobs.Step> Join(StandIns.GameServerState state)
        {
            var open = OpenRoom(state, "Owner", 36);
            var filling = OpenRoom(state, "Second", 36);
            OpenRoom(state, "BigDeck", 52);
            Component list = null;
            string listed = null, seated = null;
            bool refused = false;
            Action<EventArgs> onFailed = e => refused = true;
            return new List<SocialJobs.Step>
            {
                new SocialJobs.Step("the lobby's root screen", r => LobbyScreen() != null, r => { list = ShowTableList(); return "the lobby's table list is switched on and asks for its rooms"; }),
                new SocialJobs.Step("the open room's row", r => TableOf(list, open) != null, r =>
                {
                    listed = $"{Rows(list)} (of {state.Rooms.Count} open rooms on the server)";
                    return TapTable(list, open);
                }),
                new SocialJobs.Step("the player seated at the open room's table", r => open.Seat(r.PlayerId) != null && OnlineJobs.Shown() != null, r =>
                {
                    seated = $"{open.Id} ({open.Seats.Count} seats: {Seats(open, r.PlayerId)})";
                    var game = OnlineJobs.Shown();
                    game.GetType().GetMethod("OnCloseButtonClicked").Invoke(game, null);
                    return "user: presses the back button, leaving the table";
                }),
                new SocialJobs.Step("the lobby's root screen again", r => open.Seat(r.PlayerId) == null && SceneManager.GetActiveScene().name == "Lobby" && LobbyScreen() != null, r => { list = ShowTableList(); return "the lobby's table list is switched on and asks for its rooms"; }),
                new SocialJobs.Step("the second room's row", r => TableOf(list, filling) != null, r =>
                {
                    var late = state.CreateAccount("Late");
                    filling.Seats.Add(new StandIns.ServerSeat { PlayerId = late.Id, Name = late.Name, Account = late, Index = 1 });
                    late.Room = filling;
                    return "server: Late takes the second room's last seat before the lobby hears of it; " + TapTable(list, filling);
                }),
                // The lobby drops every AttachToRoomFailed handler as the table's scene replaces it, and the answer is read there.
                new SocialJobs.Step("the refusal", r =>
                {
                    Assets.Multiplayer.MultiplayerModel.Instance.RemoveCallback("AttachToRoomFailed", onFailed);
                    Assets.Multiplayer.MultiplayerModel.Instance.AddCallback("AttachToRoomFailed", onFailed, false);
                    return refused && OnlineJobs.Shown() != null;
                }, r => $"job join done: the table list showed {listed}; the player was seated in {seated}; " +
                    $"the filled room {filling.Id} refused him (AttachToRoomFailed; {filling.Seats.Count} seats: {Seats(filling, r.PlayerId)}; his room {state.Accounts[r.PlayerId].Room?.Id ?? "none"}); " +
                    $"shown: {Screens.Current()}, its waiting panel {Waiting()}")
            };
        }

        /// <summary>The table's waiting panel (GameActivity's WaitingComponent): its header and whether its spinner turns.</summary>
        private static string Waiting()
        {
            var waiting = Hands.Field(OnlineJobs.Shown(), "_waitingComponent");
            var header = (UnityEngine.UI.Text)Hands.Field(waiting, "_header");
            return $"\"{header.text}\"" + (((GameObject)Hands.Field(waiting, "_spinner")).activeInHierarchy ? " with its spinner" : "");
        }

        /// <summary>Another player's public room, still filling, of the quick game filter's seats and kind (the deck as given).</summary>
        internal static StandIns.ServerRoom OpenRoom(StandIns.GameServerState state, string owner, int cards)
        {
            var account = state.CreateAccount(owner);
            var room = new StandIns.ServerRoom("room-of-" + account.Id) { PlayersExpected = 2, CardsCount = cards, GameKind = "Transfer", Bet = state.LeagueBets[0] };
            room.Seats.Add(new StandIns.ServerSeat { PlayerId = account.Id, Name = account.Name, Account = account });
            account.Room = room;
            state.Rooms.Add(room);
            return room;
        }

        /// <summary>Who holds the room's seats, in turn ("the player" for the local one).</summary>
        internal static string Seats(StandIns.ServerRoom room, string playerId)
        {
            return string.Join(", ", room.Seats.Select(x => x.PlayerId == playerId ? "the player" : x.Name));
        }

        /// <summary>The lobby's root screen once it is on (the dialogs it opens on entry may cover it), else null.</summary>
        private static Component LobbyScreen()
        {
            var screen = Hands.Find("Assets.Scripts.UI.Views.Lobby.Body.SelectTableActivity");
            return screen != null && screen.gameObject.activeInHierarchy ? screen : null;
        }

        /// <summary>The lobby's table list under its root screen, switched on: it asks for its rooms.</summary>
        private static Component ShowTableList()
        {
            var list = Scenes.TableList(LobbyScreen().transform, () => LobbyCall("BeginQuickGame"));
            list.GetType().GetMethod("SetActive").Invoke(list, new object[] { true });
            return list;
        }

        /// <summary>The list's rows as shown: each row's two tables (a room's id and seats taken, or "empty").</summary>
        private static string Rows(Component list)
        {
            var rows = list.GetComponentsInChildren<Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.LobbyTableHolder>().Where(h => !h.IsEmpty).ToList();
            Func<Assets.Multiplayer.Rooms.Room, string> table = room => room == null ? "empty" : $"{room.Id} {room.Players.Count}/{room.PlayersExpected}";
            return rows.Count + " row" + (rows.Count == 1 ? "" : "s") + ": " + string.Join("; ", rows.Select(h => table(h.GetLeftRoom()) + " | " + table(h.GetRightRoom())));
        }

        /// <summary>The row showing the room and which of its tables (0 upper, 1 lower) shows it, or null.</summary>
        private static (Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.LobbyTableHolder holder, int table)? TableOf(Component list, StandIns.ServerRoom room)
        {
            foreach (var holder in list.GetComponentsInChildren<Assets.Scripts.UI.Views.Lobby.Body.LobbyTablesScroll.LobbyTableHolder>())
            {
                if (holder.GetLeftRoom()?.Id == room.Id) return (holder, 0);
                if (holder.GetRightRoom()?.Id == room.Id) return (holder, 1);
            }
            return null;
        }

        /// <summary>
        /// Taps the room's table in its row: the table's button, whose click the row's prefab sends to the row (OnClick with
        /// the table's index), a call the host adds to the shown copy (no asset here holds it).
        /// </summary>
        private static string TapTable(Component list, StandIns.ServerRoom room)
        {
            var (holder, table) = TableOf(list, room).Value;
            var view = (Component)Hands.Field(holder, table == 0 ? "_upperTableView" : "_lowerTableView");
            var button = view.GetComponent<UnityEngine.UI.Button>();
            button.onClick.AddListener(() => holder.OnClick(table));
            User.Tap(button.gameObject);
            return $"user: taps the {(table == 0 ? "upper" : "lower")} table of its row, room {room.Id}";
        }


        /// <summary>Calls the lobby's method or property getter (LobbyManager is internal to the game's assembly).</summary>
        private static object LobbyCall(string method)
        {
            var type = Game.GetType("Assets.Scripts.UI.LobbyManager");
            var lobby = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
            return type.GetMethod(method, Type.EmptyTypes).Invoke(lobby, null);
        }

        /// <summary>The game goes to the background (false) or comes back (true), as the system tells it.</summary>
        private static void Focus(bool focus)
        {
            typeof(Application).GetMethod("SetFocus", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { focus });
        }

        /// <summary>The system notifications scheduled, as the notification service holds them: their count, titles, delays and texts.</summary>
        private static string Scheduled()
        {
            var services = Game.GetType("Services.LocalNotifications.Android.NotificationServices");
            var list = ((IList)services.GetField("_scheduled", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Cast<Services.LocalNotifications.Android.NotificationParams>().ToList();
            return list.Count + (list.Count == 0 ? "" : ": " + string.Join(", ", list.Select(n => $"\"{n.Title}\" in {Math.Round(n.Delay.TotalSeconds)} s \"{n.Message}\"")));
        }
    }
}
