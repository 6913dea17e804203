using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>What to run: how many frames at most, and which data folder (PlayerPrefs, saved client data).</summary>
    public sealed class BootOptions
    {
        /// <summary>The start stops after this many frames if the lobby is not reached first.</summary>
        public int Frames = 3600;

        /// <summary>Null: a fresh temporary folder, deleted at the end, so a new local user signs in. Set: this folder is used and kept.</summary>
        public string DataDir;

        /// <summary>The server stand-in's state to start from; null: a fresh one.</summary>
        public StandIns.GameServerState ServerState;

        /// <summary>Where the host writes what it sees; the program's own log goes to the console.</summary>
        public Action<string> Report = line => Console.WriteLine("[host] " + line);

        /// <summary>The player's part once the lobby is reached, called each frame; the start goes on (up to Frames) while it returns true.</summary>
        public Func<BootResult, bool> AfterLobby;

        /// <summary>The player's part from the first frame, for a job whose screens show before the lobby: called each frame; the start goes on while it returns true, and ends well once it returned false.</summary>
        public Func<BootResult, bool> FromStart;

        /// <summary>Whether the player presses "new game" on the preloader's sign-in panel (<see cref="User"/>); false for a job that signs in there itself.</summary>
        public bool NewGame = true;

        /// <summary>A job run from the lobby (<see cref="Jobs"/>): called each frame once the lobby is reached, true once it is done.</summary>
        public Func<bool> Job;
    }

    /// <summary>What the start reached.</summary>
    public sealed class BootResult
    {
        public int Frames;
        public string Scene;
        public string Screen;
        public bool LobbyReached;
        public string PlayerId;
        public readonly List<string> Rooms = new List<string>();
        /// <summary>The exceptions the program logged.</summary>
        public readonly List<string> Exceptions = new List<string>();
    }

    /// <summary>
    /// Plays the engine's part: starts the game server stand-in on loopback, builds the boot scene's objects and those of
    /// each scene the code loads (<see cref="Scenes"/>), and runs frames at 60 per second until the lobby is reached or
    /// the frame limit passes.
    /// </summary>
    public static class Program
    {
        private const float FrameTime = 1f / 60f;
        private const int SettleFrames = 60;

        public static int Main(string[] args)
        {
            var options = new BootOptions();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--frames" when i + 1 < args.Length && int.TryParse(args[i + 1], out var n) && n > 0:
                        options.Frames = n; i++;
                        break;
                    case "--job" when i + 1 < args.Length && EconomyJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && AccountJobs.Select(args[i + 1], options):
                        i++;
                        break;
                    case "--job" when i + 1 < args.Length && ChestJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && SocialJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && ProfileJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && OnlineJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && NotifyJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && ResultJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && EmoteJobs.Select(args[i + 1], options):
                        i++;
                        break;
                    case "--job" when i + 1 < args.Length && TutorialJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && BannerJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && RecorderJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && LobbyJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && CreateJobs.Select(args[i + 1], options):
                    case "--job" when i + 1 < args.Length && RateJobs.Select(args[i + 1], options):
                        i++;
                        break;
                    case "--job" when i + 1 < args.Length:
                        options.Job = Jobs.Named(args[++i], options);
                        break;
                    case "--data" when i + 1 < args.Length:
                        options.DataDir = Path.GetFullPath(args[++i]);
                        break;
                    default:
                        Console.Error.WriteLine("usage: dotnet run --project host [-- --frames N] [--data DIR] [--job bots|demo|vk|google|daily-bonus|bankrupt|purchase|chest|hat|room-invite|referral|push|leagues|profile|shop|free-chips|increase-prize|offers|tutorial|record|switch-account|remove-provider|works-on-server|relogin|sign-in|online|reconnect|banner|local-notify|quick-join|join|friends|chat|replay|online-end|emote|version|maintenance|sign-in-refused|exit|house-ad|create|rate|rate-like|collections]");
                        return 2;
                }
            }

            var result = Boot(options);
            options.Report($"stopped after {result.Frames} frames: scene {result.Scene ?? "none"}, screen {result.Screen ?? "none"}, " +
                           (result.LobbyReached ? $"lobby reached as player {result.PlayerId} with {result.Rooms.Count} rooms" : "lobby not reached") +
                           $", {result.Exceptions.Count} exceptions logged");
            return (result.LobbyReached || result.Frames < options.Frames && options.FromStart != null) && result.Exceptions.Count == 0 ? 0 : 1;
        }

        /// <summary>Runs the start once, in this process, and tells what it reached.</summary>
        public static BootResult Boot(BootOptions options)
        {
            var report = options.Report;
            var result = new BootResult();
            bool tempData = options.DataDir == null;
            string dataDir = options.DataDir ?? Path.Combine(Path.GetTempPath(), "durak-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("DURAK_DATA_DIR", dataDir);
            report("data folder " + dataDir + (tempData ? " (fresh, deleted at the end)" : " (kept)"));

            Application.LogCallback onLog = (message, stack, type) =>
            {
                // An exception logged, or caught and logged as an error with its text.
                if (type == LogType.Exception || type == LogType.Error && message != null && message.Contains("Exception:"))
                    result.Exceptions.Add(message);
            };
            Action<string> onSceneLoading = name => Scenes.Build(name, report);
            UnityEngine.Events.UnityAction<Scene, Scene> onActiveScene = (from, to) => report("active scene: " + to.name);
            string lastScreen = null;

            Application.logMessageReceived += onLog;
            SceneManager.SceneLoading += onSceneLoading;
            SceneManager.activeSceneChanged += onActiveScene;
            Engine.Reset();
            Domain.Reload();
            StandIns.GameServer.Log = line => report("server: " + line);
            StandIns.GameServer.Start(StandIns.GameServer.DefaultPort, options.ServerState);
            try
            {
                var user = options.NewGame ? new User(report) : null;
                var screens = new Screens(result, report);
                SceneManager.LoadScene(Scenes.Boot);
                var clock = Stopwatch.StartNew();
                int limit = options.Frames;
                for (int frame = 1; frame <= limit; frame++)
                {
                    Engine.Step(FrameTime);
                    result.Frames = frame;
                    user?.Act();

                    string screen = Screens.Current();
                    if (screen != lastScreen)
                    {
                        report("screen: " + (screen ?? "none"));
                        lastScreen = screen;
                    }

                    // Once the lobby lists its rooms, one more second lets what it opens on entry (the daily bonus) show.
                    if (!result.LobbyReached && screens.LobbyShown())
                        result.LobbyReached = true;
                    if (options.FromStart != null && !options.FromStart(result))
                        limit = frame;
                    else if (result.LobbyReached && options.AfterLobby != null)
                        limit = options.AfterLobby(result) ? options.Frames : frame;
                    else if (result.LobbyReached && limit == options.Frames && (options.Job == null || options.Job()))
                        limit = Math.Min(limit, frame + SettleFrames);

                    // Frames keep the real pace, so the simulated clock and the network agree.
                    var ahead = TimeSpan.FromSeconds(frame * FrameTime) - clock.Elapsed;
                    if (ahead > TimeSpan.Zero)
                        Thread.Sleep(ahead);
                }

                result.Scene = SceneManager.GetActiveScene().name;
                result.Screen = lastScreen;
            }
            finally
            {
                Application.logMessageReceived -= onLog;
                SceneManager.SceneLoading -= onSceneLoading;
                SceneManager.activeSceneChanged -= onActiveScene;
                StandIns.GameServer.Stop();
                StandIns.GameServer.Log = null;
                Engine.Reset();
                if (tempData)
                {
                    try { Directory.Delete(dataDir, true); } catch (IOException) { }
                }
            }

            return result;
        }
    }
}
