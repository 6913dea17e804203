using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Jobs 21 and 22 run once the lobby is reached (`--job leagues`, `--job profile`): the player's taps, frame by frame,
    /// and a last line telling what the server stand-in and the client hold ("job NAME done: ..." or "job NAME failed: ...").
    /// </summary>
    public static class ProfileJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        private static readonly Assembly Game = typeof(UnityEngine.Object).Assembly;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            switch (name)
            {
                case "profile":
                    options.ServerState = options.ServerState ?? new StandIns.GameServerState();
                    options.AfterLobby = InLobby(Profile(options.ServerState, options.Report));
                    return true;
                default:
                    return false;
            }
        }

        private static Func<BootResult, bool> InLobby(Func<int, bool> step)
        {
            int frames = 0;
            return result => step(frames++);
        }

        private static object Call(string type, string method, params object[] args)
        {
            var t = Game.GetType(type);
            var m = t.GetMethods(Statics | Members).First(x => x.Name == method && x.GetParameters().Length == args.Length);
            object target = m.IsStatic ? null : t.GetProperty("Instance", Statics).GetValue(null);
            return m.Invoke(target, args);
        }

        private static Func<int, bool> Profile(StandIns.GameServerState state, Action<string> report)
        {
            return frame =>
            {
                if (frame == 60)
                {
                    report("user: opens the profile");
                    Call("Assets.Scripts.UI.Views.Shared.ShowViewHandler", "ShowOwnProfileActivity");
                }
                if (frame % 60 == 0)
                    report("screen " + Screens.Current());
                return frame < 400;
            };
        }
    }
}
