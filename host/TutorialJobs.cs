using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Jobs 23 (the tutorial) and 10 (a table's game recorded and replayed) run from the lobby (`--job NAME`), as
    /// <see cref="EconomyJobs"/> runs its jobs: the player's taps frame by frame, then a "job NAME done: ..." line.
    /// </summary>
    public static class TutorialJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        private static readonly Assembly Game = typeof(UnityEngine.Object).Assembly;
        private static readonly Type Recorder = Game.GetType("Assets.Scripts.Services.GameRecorder");
        private static readonly Type LobbyManager = Game.GetType("Assets.Scripts.UI.LobbyManager");

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            switch (name)
            {
                case "tutorial":
                    options.ServerState = options.ServerState ?? new StandIns.GameServerState();
                    options.ServerState.TutorialForNewAccounts = true;
                    options.AfterLobby = FramesInLobby(Tutorial(options.ServerState, options.Report));
                    return true;
                case "record":
                    options.AfterLobby = FramesInLobby(Record(options.Report));
                    return true;
                default:
                    return false;
            }
        }

        private static Func<BootResult, bool> FramesInLobby(Func<int, bool> step)
        {
            int frames = 0;
            return result => step(frames++);
        }

        private static object Lobby()
        {
            return LobbyManager.GetProperty("Instance", Statics).GetValue(null);
        }

        private static JObject CurrentRecord()
        {
            var args = new object[] { false, false };
            return (JObject)Recorder.GetMethod("GetCurrentLog").Invoke(null, args);
        }

        /// <summary>
        /// Job 23: a new account (the server stand-in gives it the tutorial to do) goes through the tutorial's pages, the
        /// player tapping where each page waits (the mask of an info page, the control an instruction page points at); from the
        /// sign-in page on, he signs in with VK and names himself where the pages ask.
        /// </summary>
        private static Func<int, bool> Tutorial(StandIns.GameServerState state, Action<string> report)
        {
            var controllerType = Game.GetType("Assets.Scripts.UI.Tutorial.TutorialController");
            var shown = new System.Collections.Generic.List<string>();
            int idleSince = -1, namePageAt = -1;
            bool shopOpened = false, signedIn = false, named = false;
            string bot = null;
            var bindVk = AccountJobs.BindVk(state, report);
            var player = new TablePlayer(report) { PressesReady = false };
            var closed = new System.Collections.Generic.HashSet<Component>();
            var readyWired = new System.Collections.Generic.HashSet<UnityEngine.UI.Button>();
            return frame =>
            {
                Animations.Step();
                WirePrefabCalls(readyWired);
                var controller = controllerType.GetProperty("Instance", Statics).GetValue(null);
                var page = controllerType.GetField("_currentTutorialPage", Members).GetValue(controller).ToString();
                // A page is on while the controller's polling is off (it turns it back on when the page calls back).
                bool showing = !(bool)controllerType.GetField("_isLogicActive", Members).GetValue(controller);
                bool finished = (bool)controllerType.GetProperty("IsChainFinished").GetValue(controller);
                // Each page shown, as the controller tells the analytics: a page may come and go before the lobby is reached.
                foreach (var next in ShownPages().Skip(shown.Count).ToList())
                {
                    shown.Add(next);
                    report("tutorial: page " + next);
                }
                if (frame % 30 == 0)
                    TapWaitedControls(report);
                // The new league's dialog the lobby opens for the new account, which the player closes.
                if (!showing && OnlineJobs.Shown("NextLeagueDialog") is Component nextLeague && closed.Add(nextLeague))
                {
                    report("user: closes NextLeagueDialog");
                    nextLeague.GetType().GetMethod("OnCloseButtonClicked").Invoke(nextLeague, null);
                }
                // The demonstration game, played between the pages (the ready button is the ready page's to tap).
                bool atTable = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Lobby";
                if (atTable && !showing)
                    player.Act();
                // The demonstration game's bot, with the personality it plays by.
                if (atTable && bot == null && UnityEngine.Object.FindObjectsOfType(Game.GetType("Assets.AI.Durak.SimpleAI")).FirstOrDefault() is Component ai)
                    bot = ai.name + " " + ai.GetType().GetField("_personality", Members).GetValue(ai)?.GetType().Name;
                var account = state.Accounts.Values.Single();
                var waiting = ((System.Collections.IEnumerable)controllerType.GetField("_tutorialPages", Members).GetValue(controller)).Cast<object>()
                    .Select(p => p.GetType().GetProperty("TutorialType").GetValue(p).ToString()).ToList();
                // From the sign-in page on (job 23's second half). The sign-in page's activity: the player signs in with VK (its close
                // button is hidden). In the name page's dialog, once the page waits a tap on the dialog's field ("ContentMask") and
                // he tapped it, he types his name and saves.
                if (!signedIn && shown.Contains("AuthenticationActivity"))
                    signedIn = bindVk(frame);
                if (showing && page == "ChangeName" && !named && (namePageAt >= 0 || UnityEngine.Object.FindObjectsOfType(typeof(PointerClickListener)).Any(l => l.name == "ContentMask")))
                {
                    namePageAt = namePageAt < 0 ? frame : namePageAt;
                    named = frame - namePageAt > 30 && ProfileJobs.SaveName("Tutee", frame - namePageAt < 60, report);
                }
                // Restarted at the last page, which waits on the shop screen, the player opens it with the header's chips button
                // (after the shop page, its own button opened it).
                if (!showing && waiting.Contains("GiveChips") && !shown.Contains("Shop") && !shopOpened && frame > 60 && Hands.TapChild("Assets.Scripts.UI.Views.Lobby.Header.HeaderView", "SoftCurrencyButton"))
                {
                    shopOpened = true;
                    report("user: opens the shop with the header's chips button");
                }
                // Done once the chain is finished and the server's answers have come, or once no page has shown for five
                // seconds after one did.
                idleSince = showing || atTable || shown.Count == 0 ? -1 : idleSince < 0 ? frame : idleSince;
                if (finished && !showing && shown.Count > 0 && account.IsTutorialCompleted && (long)EconomyJobs.Stored("Chips") == account.Chips || idleSince >= 0 && frame - idleSince > 300)
                {
                    report($"job tutorial done: pages {string.Join(", ", shown)}; chain finished {finished}, greeting passed {controllerType.GetProperty("IsGreetingPassed").GetValue(controller)}, " +
                           $"pages waiting {string.Join(" ", waiting)}; server chips {account.Chips}, tutorial completed {account.IsTutorialCompleted}; client chips {EconomyJobs.Stored("Chips")}" +
                           (bot == null ? "" : "; demonstration bot " + bot));
                    return false;
                }
                if (frame < 12000)
                    return true;
                report($"job tutorial failed: pages {string.Join(", ", shown)}, screen {Screens.Current()}");
                return false;
            };
        }

        /// <summary>The tutorial's pages shown so far, in order: the GameAnalytics design event "Tutorial:PAGE" the controller sends as each shows (AnalyticsManager.SendTutorialInfo).</summary>
        private static System.Collections.Generic.IEnumerable<string> ShownPages()
        {
            return GameAnalyticsSDK.GameAnalytics.Events.Select(e => e.Fields["eventId"] as string)
                .Where(id => id != null && id.StartsWith("Tutorial:") && id != "Tutorial:Init").Select(id => id.Substring("Tutorial:".Length));
        }

        /// <summary>
        /// The calls the screens' prefabs set on the controls the pages point at: the play button opens the new game screen,
        /// whose two-players button picks two players and whose create-game button starts the game (CreateJobs.WireNewGameScreen);
        /// the table's ready button calls its panel (OnlineJobs.WireReady); the table list's chips button opens the
        /// shop, as the header's does.
        /// </summary>
        private static void WirePrefabCalls(System.Collections.Generic.HashSet<UnityEngine.UI.Button> readyWired)
        {
            CreateJobs.WireNewGameScreen();
            Hands.WireChild("Assets.Scripts.UI.Views.Lobby.Body.SelectTableActivity", "SoftCurrencyButton", view => () => Game.GetType("Assets.Scripts.UI.Views.Lobby.Activity.LobbyShowViewHandler").GetMethod("ShowShopActivity").Invoke(null, new object[] { null }));
            OnlineJobs.WireReady(readyWired);
        }

        /// <summary>
        /// The tutorial view's appear and disappear clips end with an event (TutorialAnimatorHandler's
        /// OnAppearAnimationFinished / OnDisappearAnimationFinished), which no asset here holds: the host raises it once the
        /// state started by Play has run its one second, as the clip would.
        /// </summary>
        private static class Animations
        {
            private static readonly Type Handler = Game.GetType("Assets.Scripts.UI.Tutorial.TutorialAnimatorHandler");
            private static readonly System.Collections.Generic.Dictionary<Component, float> Fired = new System.Collections.Generic.Dictionary<Component, float>();

            public static void Step()
            {
                foreach (Component handler in UnityEngine.Object.FindObjectsOfType(Handler))
                {
                    var animator = handler.GetComponent<Animator>();
                    var state = animator.GetCurrentAnimatorStateInfo(0);
                    var clip = state.IsName("Appear") ? "OnAppearAnimationFinished" : state.IsName("Disappear") ? "OnDisappearAnimationFinished" : null;
                    float start = Time.time - state.normalizedTime;
                    if (clip == null || state.normalizedTime < 1f || Fired.TryGetValue(handler, out var last) && Math.Abs(last - start) < 0.001f)
                        continue;
                    Fired[handler] = start;
                    Handler.GetMethod(clip, Members).Invoke(handler, null);
                }
            }
        }

        /// <summary>
        /// A page the tutorial shows on its own during another job (an independent page, such as the ladder's on its first
        /// opening): its clips end, and every half second the player taps where it waits.
        /// </summary>
        public static void PassShownPage(int frame, Action<string> report)
        {
            Animations.Step();
            if (frame % 30 == 0)
                TapWaitedControls(report);
        }

        /// <summary>The player taps each shown control the tutorial waits a tap on (a PointerClickListener it set there).</summary>
        private static void TapWaitedControls(Action<string> report)
        {
            foreach (PointerClickListener listener in UnityEngine.Object.FindObjectsOfType(typeof(PointerClickListener)))
            {
                var clicked = typeof(PointerClickListener).GetField("Clicked", Members).GetValue(listener);
                if (clicked == null || !listener.gameObject.activeInHierarchy)
                    continue;
                report("user: taps " + listener.name + " where the tutorial waits");
                User.Tap(listener.gameObject);
            }
        }

        /// <summary>
        /// Job 10: the recorder (in loop mode once the configs came) records the game the player starts from the lobby's
        /// quick game (LobbyManager.BeginQuickGame, what the create-game button calls).
        /// </summary>
        private static Func<int, bool> Record(Action<string> report)
        {
            int asked = -1;
            bool loop = false;
            return frame =>
            {
                if (asked < 0 && frame > 60)
                {
                    loop = (bool)Recorder.GetProperty("IsRecordLoop").GetValue(null);
                    report("user: starts a quick game");
                    LobbyManager.GetMethod("BeginQuickGame").Invoke(Lobby(), null);
                    asked = frame;
                }
                else if (asked >= 0 && frame - asked > 180)
                {
                    var record = CurrentRecord();
                    report($"job record done: loop mode {loop}; recording {Recorder.GetProperty("IsRecord").GetValue(null)}, " +
                           (record == null ? "no record" : $"record of player {record["PlayerId"]}, {((JArray)record["Game"]).Count} messages, room {record["RoomSettings"]?["Id"]}"));
                    return false;
                }
                return frame < 1200;
            };
        }
    }
}
