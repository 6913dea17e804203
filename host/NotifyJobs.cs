using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Local notifications (job 15) and quick game's join (job 6), run once the lobby is reached (`--job NAME`), with a last
    /// line "job NAME done: ..." telling what the client and the server stand-in hold.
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
            var owner = state.CreateAccount("Owner");
            var room = new StandIns.ServerRoom("room-of-" + owner.Id) { PlayersExpected = 2, CardsCount = 36, GameKind = "Transfer", Bet = state.LeagueBets[0] };
            room.Seats.Add(new StandIns.ServerSeat { PlayerId = owner.Id, Name = owner.Name, Account = owner });
            owner.Room = room;
            state.Rooms.Add(room);
            int frame = 0, step = 0;
            Component list = null;
            string listed = null;
            return result =>
            {
                frame++;
                lock (StandIns.GameServer.Sync)
                {
                    if (step == 0 && frame > 30)
                    {
                        list = Scenes.TableList(Hands.Find("Assets.Scripts.UI.Views.Lobby.Body.SelectTableActivity").transform, () => LobbyCall("BeginQuickGame"));
                        step = 1;
                    }
                    else if (step == 1 && frame > 40)
                    {
                        report("the lobby's table list is switched on and asks for its rooms");
                        list.GetType().GetMethod("SetActive").Invoke(list, new object[] { true });
                        step = 2;
                    }
                    else if (step == 2 && LobbyCall("get_ObtainRoomsCount") is Func<int> count && count() > 0)
                    {
                        listed = "rows " + count();
                        report("user: presses the play button");
                        User.Tap(((UnityEngine.UI.Button)Field(Field(list.GetComponentInChildren(Game.GetType("Assets.Scripts.UI.Lobby.SelectTabelActivityV2.LobbyLeaguesHolderV2")), "_leagueController"), "_playButton")).gameObject);
                        step = 3;
                    }
                    else if (step == 3 && room.Seat(result.PlayerId) != null)
                    {
                        report($"job quick-join done: the table list holds {listed}; quick game seated the player in {room.Id} ({room.Seats.Count} players: {string.Join(", ", room.Seats.Select(x => x.PlayerId == result.PlayerId ? "the player" : x.Name))}); " +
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

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, Members).GetValue(owner);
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
