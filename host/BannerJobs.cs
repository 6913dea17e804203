using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using StandIns;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Job 17's free-chips banner (`--job banner`): the player taps a lobby table whose bet is more than his chips, and the
    /// lobby opens the no-chips screen (LobbyManager.ValidateChipsCount); the configs allow no bankrupt top-up, so the
    /// screen shows its free-chips banner (BannerView) in place of it. The player presses the banner's take button, the
    /// rewarded ad plays through the ads manager's Unity Ads mediator (the ads stand-in: no ad service, nothing billed),
    /// and the client asks the server for the chips (ActivateFreeAdvChips), which gives them; with chips above the lowest
    /// bet the no-chips screen closes itself.
    /// </summary>
    public static class BannerJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        private const string BannerView = "Assets.Scripts.UI.Views.Lobby.Banner.BannerView";
        private static readonly Assembly Game = typeof(Object).Assembly;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "banner")
                return false;
            var state = options.ServerState = options.ServerState ?? new GameServerState();
            state.BankruptActivations = 0;
            // Another player's open table at five times the chips a new player holds.
            var owner = state.CreateAccount("Owner");
            var room = new ServerRoom("room-of-" + owner.Id) { PlayersExpected = 2, CardsCount = 36, GameKind = "Transfer", Bet = (int)state.StartChips * 5 };
            room.Seats.Add(new ServerSeat { PlayerId = owner.Id, Name = owner.Name, Account = owner });
            owner.Room = room;
            state.Rooms.Add(room);
            options.AfterLobby = Banner(state, owner, room, options.Report);
            return true;
        }

        private static Func<BootResult, bool> Banner(GameServerState state, ServerAccount owner, ServerRoom serverRoom, Action<string> report)
        {
            var lobbyType = Game.GetType("Assets.Scripts.UI.LobbyManager");
            int frame = 0, step = 0;
            object room = null;
            long before = 0;
            string shown = null, mediator = null;
            return result =>
            {
                frame++;
                var account = state.Accounts.Values.Single(a => a != owner);
                var lobby = lobbyType.GetProperty("Instance", Statics).GetValue(null);
                var banner = Hands.Find(BannerView);
                if (step == 0 && frame > 30)
                {
                    // The lobby's table list, refreshed: the rooms it hands its rows (LobbyManager.RoomChanged).
                    lobbyType.GetEvent("RoomChanged").AddEventHandler(lobby, new EventHandler((sender, e) =>
                        room = room ?? (e.GetType().GetProperty("Rooms").GetValue(e) as IEnumerable)?.Cast<object>()
                            .FirstOrDefault(r => (string)r.GetType().GetProperty("Id").GetValue(r) == serverRoom.Id)));
                    lobbyType.GetMethod("UpdateRooms").Invoke(lobby, null);
                    step = 1;
                }
                else if (step == 1 && room != null)
                {
                    report($"user: taps the lobby's table of bet {serverRoom.Bet} holding {account.Chips} chips (as its row does, LobbyManager.OnLobbyTableClicked)");
                    lobbyType.GetMethod("OnLobbyTableClicked").Invoke(lobby, new[] { room });
                    step = 2;
                }
                else if (step == 2 && banner != null && banner.gameObject.activeInHierarchy && State(banner) == "Take" && (Screens.Current() ?? "").StartsWith("NoChipsActivity"))
                {
                    var noChips = Hands.Find("Assets.Scripts.UI.Views.Lobby.NoChips.NoChipsActivity");
                    shown = $"{Screens.Current().Split(' ')[0]} shows the free-chips banner ({Label(banner, "ChipsText")} chips, take button), " +
                            $"bankrupt top-up panel {(((Transform)noChips.GetType().GetField("_freeChipsPanel", Members).GetValue(noChips)).gameObject.activeSelf ? "shown" : "hidden")}";
                    report(shown + "; user: presses the banner's take button");
                    before = account.Chips;
                    var button = banner.transform.Find("TakeButton").GetComponent<Button>();
                    button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), banner, "OnTakeButtonClicked"));
                    User.Tap(button.gameObject);
                    var current = Game.GetType("Assets.Scripts.Advertisements.Mediators.AdsMediator").GetProperty("CurrentUseMediator", Statics).GetValue(null);
                    mediator = current == null ? "no ad requested" : "the rewarded ad requested from " + current.GetType().GetProperty("Id").GetValue(current);
                    report(mediator);
                    step = 3;
                }
                else if (step == 3 && (long)EconomyJobs.Stored("Chips") == before + state.FreeAdvChips && !(Screens.Current() ?? "").Contains("NoChipsActivity"))
                {
                    report($"job banner done: {shown}; {mediator}, played to its end; server chips {before} -> {account.Chips}, client chips {EconomyJobs.Stored("Chips")}; " +
                           $"the no-chips screen closed, showing {Screens.Current()?.Split(' ')[0] ?? "the lobby"}; the banner's timer {Label(banner, "TimerText")}; {Reminder()}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job banner failed at step {step}: server chips {account.Chips}, client chips {EconomyJobs.Stored("Chips")}, showing {Screens.Current()}");
                return false;
            };
        }

        /// <summary>The free-chips reminder registered with LocalNotificationsManager, in seconds from now, beside the ad's cooldown left.</summary>
        private static string Reminder()
        {
            var manager = Services.LocalNotifications.LocalNotificationsManager.Instance;
            var reminder = ((IList)manager.GetType().GetField("_notifications", Members).GetValue(manager)).Cast<Services.LocalNotifications.ILocalNotification>()
                .FirstOrDefault(n => n.Id == "BannerFreeChipsNotification");
            var timers = Game.GetType("Assets.Scripts.Timers.TimersManager").GetProperty("Instance", Statics).GetValue(null);
            var cooldown = (long)timers.GetType().GetMethod("GetTimerTimeLeft").Invoke(timers, new object[] { Assets.Scripts.Timers.TimerType.Banner }) / 1000;
            return (reminder == null ? "no reminder registered" : $"reminder registered in {Math.Round(reminder.TimeSpans[0].TotalSeconds)} s") + $", cooldown left {cooldown} s";
        }

        private static string State(Component banner)
        {
            return banner.GetType().GetField("_state", Members).GetValue(banner).ToString();
        }

        private static string Label(Component banner, string child)
        {
            return banner == null ? "gone" : banner.transform.Find(child).GetComponent<Text>().text;
        }
    }
}
