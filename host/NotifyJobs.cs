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
