using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;

namespace Host
{
    /// <summary>
    /// Job 24, the rate dialog after three wins in a row (`--job rate`, `--job rate-like`), run once the lobby is reached
    /// as the social jobs run (<see cref="SocialJobs.Steps"/>), with a last line "job NAME done: ..." telling what the
    /// client holds.
    /// </summary>
    public static class RateJobs
    {
        private const string Dialog = "Assets.Scripts.UI.Views.Lobby.RateGame.RateGameDialog";
        private const int Limit = 60 * 300;
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        private static readonly Assembly Game = typeof(ClientOnlySaver).Assembly;
        private static readonly PropertyInfo ResultsInProcess = Game.GetType("Assets.Scripts.GameTableUI.Systems.GameResultSystem").GetProperty("IsShowGameResultsInProcess", Statics);

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "rate" && name != "rate-like")
                return false;
            options.Frames = Math.Max(options.Frames, Limit);
            options.AfterLobby = SocialJobs.Steps(name == "rate" ? Rate(options.Report) : Like(options.Report), name, options.Report, 60 * 60);
            return true;
        }

        /// <summary>
        /// From the lobby the player wins the demonstration deal three times (<see cref="Win"/>); back in the lobby after the
        /// third win in a row (VictoriousSeries' best streak 3) the rate dialog shows, and its dislike button closes it;
        /// after a fourth win it does not show again (RateDialogShow).
        /// </summary>
        private static List<SocialJobs.Step> Rate(Action<string> report)
        {
            var won = new Wins();
            string disliked = null;
            var steps = new List<SocialJobs.Step> { new SocialJobs.Step("the lobby's entry dialogs closed", r => SocialJobs.BackToLobby(), r => null) };
            for (int n = 1; n <= 3; n++)
                steps.AddRange(Win(n, report, won));
            steps.AddRange(Answer("DislikeButton", "OnDislikeButtonClicked", () =>
            {
                disliked = $"its dislike button closed it, RateDialogShow {Saved("RateDialogShow")}";
                return null;
            }));
            steps.AddRange(Win(4, report, won));
            steps.Add(new SocialJobs.Step("the last return's check", r => true, r =>
                $"job rate done: won {string.Join("; ", won.Games)}; best streak {Saved("victoriousSeriesCountMax")}; " +
                $"the rate dialog showed back in the lobby after game {string.Join(", ", won.DialogAfter)}; {disliked}"));
            return steps;
        }

        /// <summary>
        /// A second run, its data folder holding two wins in a row (the best streak 2): one more win shows the rate dialog
        /// back in the lobby; its like button opens the store's page (Application.OpenURL) and closes it.
        /// </summary>
        private static List<SocialJobs.Step> Like(Action<string> report)
        {
            var won = new Wins();
            string stored = null;
            var opened = new List<string>();
            Application.LogCallback onLog = (message, stack, type) =>
            {
                if (message.StartsWith("Application.OpenURL: "))
                    opened.Add(message.Substring("Application.OpenURL: ".Length));
            };
            Application.logMessageReceived += onLog;
            var steps = new List<SocialJobs.Step> { new SocialJobs.Step("the lobby's entry dialogs closed", r => SocialJobs.BackToLobby(), r =>
            {
                stored = $"streak {Saved("victoriousSeriesCount")}, best {Saved("victoriousSeriesCountMax")}";
                return null;
            }) };
            steps.AddRange(Win(1, report, won));
            steps.AddRange(Answer("LikeButton", "OnLikeButtonClicked", () =>
            {
                Application.logMessageReceived -= onLog;
                return $"job rate-like done: stored {stored}; won {won.Games[0]}; the rate dialog showed back in the lobby after game {string.Join(", ", won.DialogAfter)}; " +
                       $"its like button opened {string.Join(", ", opened)} and closed it, RateDialogShow {Saved("RateDialogShow")}";
            }));
            return steps;
        }

        /// <summary>The games won (who finished first, the streak after it) and the returns to the lobby where the rate dialog showed.</summary>
        private sealed class Wins
        {
            public readonly List<string> Games = new List<string>();
            public readonly List<int> DialogAfter = new List<int>();
        }

        /// <summary>
        /// Game n: from the lobby the player starts the demonstration deal (LobbyManager.BeginDemonstrationGame) and wins it
        /// as the "demo" job plays it; he leaves the table by its back button while the results show, as the tutorial's exit
        /// page leaves it (once they are done, the table deals that deal again, which it cannot: a deck of three); back in
        /// the lobby, whether the rate dialog shows.
        /// </summary>
        private static IEnumerable<SocialJobs.Step> Win(int n, Action<string> report, Wins won)
        {
            Jobs table = null;
            yield return new SocialJobs.Step("the lobby's root screen", r => InLobby(), r =>
            {
                table = new Jobs("demo", report);
                table.Step();
                return null;
            });
            yield return new SocialJobs.Step($"game {n} played to its end and its results showing", r => table.Step() && (bool)ResultsInProcess.GetValue(null), r =>
            {
                won.Games.Add($"{table.Finished[0]} first, streak {Saved("victoriousSeriesCount")}");
                var activity = OnlineJobs.Shown();
                activity.GetType().GetMethod("OnCloseButtonClicked").Invoke(activity, null);
                return $"game {n}: {table.Summary()}; user: presses the table's back button";
            });
            yield return new SocialJobs.Step("back in the lobby", r => InLobby() && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Lobby", r =>
            {
                if (OnlineJobs.Shown("RateGameDialog") == null)
                    return $"back in the lobby after game {n}: no rate dialog";
                won.DialogAfter.Add(n);
                return $"back in the lobby after game {n}: RateGameDialog shows";
            });
        }

        /// <summary>The rate dialog's button tapped once the dialog shows (its prefab's call wired on the shown copy); once the dialog closed, the line to report.</summary>
        private static IEnumerable<SocialJobs.Step> Answer(string button, string method, Func<string> closed)
        {
            yield return new SocialJobs.Step("the rate dialog's " + button, r => OnlineJobs.Shown("RateGameDialog") != null
                && Hands.WireChild(Dialog, button, method), r =>
            {
                Hands.TapChild(Dialog, button);
                return "user: taps the rate dialog's " + button;
            });
            yield return new SocialJobs.Step("the rate dialog closed", r => OnlineJobs.Shown("RateGameDialog") == null, r => closed());
        }

        /// <summary>The lobby's root screen is up (LobbyManager's flag, which its check for the rate dialog waits for).</summary>
        private static bool InLobby()
        {
            var lobby = Hands.Find("Assets.Scripts.UI.LobbyManager");
            return lobby != null && (bool)lobby.GetType().GetProperty("IsSelectTableActivityShowed").GetValue(lobby);
        }

        /// <summary>A value of the client-only save (ClientOnlySaver), where the streaks and the dialog's flag are kept.</summary>
        private static long Saved(string key)
        {
            return InstanceBase<ClientOnlySaver>.Instance.SmartHashtable.GetInt(key, 0);
        }
    }
}
