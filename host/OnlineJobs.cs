using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Jobs at an online table (`--job NAME`), run once the lobby is reached: the player's taps frame by frame against
    /// the server stand-in's table and bots, and a last line telling what was played ("job NAME done: ...").
    /// </summary>
    public static class OnlineJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Type LobbyManager = typeof(UnityEngine.Object).Assembly.GetType("Assets.Scripts.UI.LobbyManager");

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            switch (name)
            {
                case "online":
                    options.ServerState = options.ServerState ?? new StandIns.GameServerState();
                    options.AfterLobby = Online(options.ServerState, options.Report);
                    return true;
                default:
                    return false;
            }
        }

        private static object Lobby()
        {
            return LobbyManager.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
        }

        /// <summary>Job 7: quick game from the lobby, then the game at the table.</summary>
        private static Func<BootResult, bool> Online(StandIns.GameServerState state, Action<string> report)
        {
            int frame = 0, step = 0;
            return result =>
            {
                frame++;
                if (step == 0 && frame > 30)
                {
                    report("user: presses quick game in the lobby");
                    LobbyManager.GetMethod("BeginQuickGame").Invoke(Lobby(), null);
                    step = 1;
                }
                return frame < 1500;
            };
        }
    }
}
