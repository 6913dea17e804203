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
                case "leagues":
                    options.ServerState = options.ServerState ?? new StandIns.GameServerState();
                    // Two more players before the player's start, one in his league: the lobby's strip asks on entry.
                    var rival = options.ServerState.CreateAccount("Bob");
                    rival.MoneyWin = 700;
                    var poor = options.ServerState.CreateAccount("Eve");
                    poor.Chips = options.ServerState.LeagueBets[0]; poor.MoneyWin = 50;
                    options.AfterLobby = InLobby(Leagues(options.ServerState, new[] { rival, poor }, options.Report));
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

        private static Component Find(string type) { return Hands.Find(type); }

        /// <summary>The player opens his own profile from the lobby (ShowViewHandler.ShowOwnProfileActivity).</summary>
        internal static void OpenProfile(Action<string> report)
        {
            report("user: opens the profile");
            Call("Assets.Scripts.UI.Views.Shared.ShowViewHandler", "ShowOwnProfileActivity");
        }

        private static object Get(object owner, string field)
        {
            return owner.GetType().GetField(field, Members)?.GetValue(owner) ?? owner.GetType().GetProperty(field, Members)?.GetValue(owner);
        }

        internal static string Text(object owner, string path)
        {
            foreach (var name in path.Split('.'))
                owner = owner == null ? null : Get(owner, name);
            return (owner as TMPro.TMP_Text)?.text ?? (owner as UnityEngine.UI.Text)?.text ?? (owner as TMPro.TMP_InputField)?.text;
        }

        private const string ProfileView = "Assets.Scripts.UI.Views.Lobby.Profile.ProfileActivity";
        private const string UserHolder = "UI.Views.Lobby.Profile.Holders.ProfileUserHolder";
        private const string NameView = "Assets.Scripts.UI.Views.Lobby.Profile.ChangeNameView";
        private const string OpponentHolder = "Assets.Scripts.UI.Views.Lobby.Profile.Holders.OponentProfileUserHolder";
        private const string ReportView = "Assets.Scripts.UI.Views.BadNickNameTiket.BadNicknameTiketView";
        private const string MessageView = "Assets.Scripts.UI.Views.Lobby.Messages.CommonMessageView";

        /// <summary>
        /// Job 22, the player's own profile: the profile opens (GetPlayerProfile) and its user holder shows the server's
        /// name and statistics; its name button opens the name dialog, where a two-letter name is refused (the dialog
        /// warns, nothing is sent) and a longer one is saved (ChangeName) and shown; a stock avatar is picked
        /// (DefaultAvatarSelected); the avatar button opens the gallery, which answers with a picture file as the
        /// native gallery does, and the picture is uploaded (SendAvatar) to the settings' image server, here a loopback
        /// listener; new statistics are asked for (GetStatistics, as the prize activity asks) and shown; then another
        /// player's profile opens (SetOponent, as a ladder row or a table seat opens it: GetPlayerProfile, GetPlayerInfo)
        /// and his nickname is reported from its report panel (SendAbuse). A holder's or dialog's button is pressed by
        /// the method its prefab wires to it (no prefab is held here).
        /// </summary>
        private static Func<int, bool> Profile(StandIns.GameServerState state, Action<string> report)
        {
            int step = 0, at = 0;
            string shown = null, refused = null, named = null, avatar = null, statistics = null, opponent = null;
            StandIns.ServerAccount rival = null;
            LoopbackListener uploads = null;
            string imageServer = null;
            return frame =>
            {
                var account = state.Accounts.Values.First();
                var holder = Find(UserHolder);
                bool wait = frame - at < 30;
                if (step == 0 && frame > 60)
                {
                    OpenProfile(report);
                    step = 1; at = frame;
                }
                else if (step == 1 && holder != null && Text(holder, "_nicknameText") != null && !wait)
                {
                    shown = $"name {Text(holder, "_nicknameText")}, games {Text(holder, "_statisticsView._gameCount")}";
                    report("user: presses the profile's name button");
                    holder.GetType().GetMethod("EditNameButtonClick").Invoke(holder, null);
                    step = 2; at = frame;
                }
                else if (step == 2 && Find(NameView) is Component dialog && Get(dialog, "_inputField") is TMPro.TMP_InputField field && field.isFocused)
                {
                    report("user: types \"Al\" and presses save");
                    Type(field, "Al");
                    step = 3; at = frame;
                }
                else if (step == 3 && Find(NameView) is Component dialog3 && Text(dialog3, "_inputField") == "Al")
                {
                    dialog3.GetType().GetMethod("OnSaveButtonClicked").Invoke(dialog3, null);
                    step = 4; at = frame;
                }
                else if (step == 4 && Find(MessageView) is Component warning && warning.gameObject.activeInHierarchy && !wait)
                {
                    refused = $"\"Al\" refused ({Screens.Current()?.Split(' ')[0]}: {Text(warning, "_text")}), server name {account.Name ?? "none"}";
                    report("user: closes the warning");
                    CloseDialog(warning);
                    step = 5; at = frame;
                }
                else if (step == 5 && (Screens.Current() ?? "").StartsWith("ProfileActivity") && !wait)
                {
                    // The warning took the name dialog's place; the player opens it again.
                    report("user: presses the profile's name button again");
                    holder.GetType().GetMethod("EditNameButtonClick").Invoke(holder, null);
                    step = 6; at = frame;
                }
                else if (step == 6 && SaveName("Alice", wait, report))
                {
                    step = 7; at = frame;
                }
                else if (step == 7 && account.Name == "Alice" && !wait && Text(holder, "_nicknameText") == "Alice")
                {
                    named = $"server name {account.Name}, client name {Stored("PlayerName")}, shown {Text(holder, "_nicknameText")}";
                    var grid = ((Component)Get(holder, "_avatarsGrid")).transform;
                    report($"user: picks stock avatar 3 of {grid.childCount}");
                    User.Tap(grid.GetChild(2).gameObject);
                    step = 8; at = frame;
                }
                else if (step == 8 && account.DefaultAvatarId == "3" && !wait)
                {
                    avatar = $"server avatar {account.DefaultAvatarId}";
                    imageServer = (string)Get(Get(Call("Assets.Scripts.Config.ConfigManager", "get_Instance"), "LocalConfigs"), "ImageServerUrl");
                    uploads = new LoopbackListener(imageServer, "image server's", Upload);
                    report("user: presses the avatar button and picks a picture in the gallery");
                    holder.GetType().GetMethod("EditAvatarButtonClick").Invoke(holder, null);
                    step = 9; at = frame;
                }
                else if (step == 9 && !wait)
                {
                    // The native gallery answers the object that opened it with the picked file's path.
                    var gallery = Find("Assets.Scripts.Gallery");
                    var file = System.IO.Path.Combine(Application.temporaryCachePath, "picked.png");
                    System.IO.File.WriteAllBytes(file, new Texture2D(300, 200).EncodeToPNG());
                    gallery.gameObject.SendMessage("OnImageUrlReceived", file);
                    step = 10; at = frame;
                }
                else if (step == 10 && uploads.Received.Count > 0)
                {
                    account.Games = 4; account.Wins = 1;
                    report("user: the profile asks for new statistics");
                    Call("Assets.Multiplayer.MultiplayerController", "GetStatistics", account.Id);
                    step = 11; at = frame;
                }
                else if (step == 11 && Text(holder, "_statisticsView._gameCount") == "4")
                {
                    statistics = $"statistics shown: games {Text(holder, "_statisticsView._gameCount")}, wins {Text(holder, "_statisticsView._procentWinGamesLabel")}";
                    lock (StandIns.GameServer.Sync)
                    {
                        rival = state.CreateAccount("Bob");
                        rival.Games = 10; rival.Wins = 7;
                    }
                    report("user: closes the profile and opens Bob's (as a ladder row or a table seat does)");
                    var view = Find(ProfileView);
                    view.GetType().GetMethod("OnCloseButtonClicked").Invoke(view, null);
                    step = 12; at = frame;
                }
                else if (step == 12 && !(Screens.Current() ?? "").Contains("ProfileActivity"))
                {
                    Action<UINavigator.Core.UIViewComponents.UIView> setOpponent = v => v.GetType().GetMethod("SetOponent", new[] { typeof(string), typeof(string) }).Invoke(v, new object[] { rival.Id, rival.Name });
                    Call("Assets.Scripts.Helpers.UINavigationHelper", "ShowUnique", "ProfileActivity", null, setOpponent, false, false);
                    step = 13; at = frame;
                }
                else if (step == 13 && Find(OpponentHolder) is Component other && Text(other, "_userName") == "Bob" && !wait)
                {
                    opponent = $"Bob's profile: name {Text(other, "_userName")}, games {Text(((Array)Get(Get(other, "_comparePlayers"), "_statisticsViews")).GetValue(1), "_gameCount")}";
                    report("user: presses report on Bob's profile");
                    var panel = (Component)Get(other, "_reportPlayer");
                    panel.GetType().GetMethod("OnClick").Invoke(panel, null);
                    step = 14; at = frame;
                }
                else if (step == 14 && Find(ReportView) is Component tiket && tiket.gameObject.activeInHierarchy && !wait)
                {
                    report("user: reports Bob's nickname");
                    tiket.GetType().GetMethod("OnIncorrectNicknameButtonClicked").Invoke(tiket, null);
                    step = 15; at = frame;
                }
                else if (step == 15 && account.Reports.ContainsKey(rival.Id) && !wait)
                {
                    var upload = uploads.Received[0];
                    var reported = account.Reports[rival.Id];
                    report($"job profile done: shown {shown}; {refused}; {named}; {avatar}; uploaded {upload} to {imageServer}; {statistics}; {opponent}; " +
                           $"reported: server name {reported.Item1}, avatar {reported.Item2}; Bob's profile now shows {Text(Find(OpponentHolder), "_userName")}");
                    uploads.Dispose();
                    return false;
                }
                if (frame < 1400)
                    return true;
                report($"job profile failed at step {step}: server name {account.Name}, avatar {account.DefaultAvatarId}, uploads {uploads?.Received.Count}, screen {Screens.Current()}");
                uploads?.Dispose();
                return false;
            };
        }

        /// <summary>
        /// In the shown name dialog (ChangeNameView) the player types the name once its field has the focus, then presses save
        /// (its prefab's call, OnSaveButtonClicked) when the caller no longer waits; true on the frame save is pressed (job 22,
        /// and job 23's name page).
        /// </summary>
        internal static bool SaveName(string name, bool wait, Action<string> report)
        {
            if ((Screens.Current() ?? "").StartsWith("ChangeNameDialog") && Find(NameView) is Component dialog &&
                Get(dialog, "_inputField") is TMPro.TMP_InputField field && field.isFocused && Text(dialog, "_inputField") != name)
            {
                report($"user: types \"{name}\" and presses save");
                Type(field, name);
            }
            else if (Find(NameView) is Component typed && Text(typed, "_inputField") == name && !wait)
            {
                typed.GetType().GetMethod("OnSaveButtonClicked").Invoke(typed, null);
                return true;
            }
            return false;
        }

        /// <summary>Presses the close button of the content dialog that holds the view (its prefab's call, OnCloseButtonClicked).</summary>
        internal static void CloseDialog(Component content)
        {
            var box = content.transform.parent;
            while (box != null && box.GetComponent("ContentDialog") == null)
                box = box.parent;
            box.GetComponent("ContentDialog").GetType().GetMethod("OnCloseButtonClicked").Invoke(box.GetComponent("ContentDialog"), null);
        }

        /// <summary>Types into a focused field as the keyboard does: the old text erased, then the new.</summary>
        private static void Type(TMPro.TMP_InputField field, string text)
        {
            Input.SimulateText(new string('\b', field.text.Length) + text);
        }

        private const string SeasonView = "UI.Views.Lobby.Ladder.LadderCompletedDialog";
        private const string LadderView = "Assets.Scripts.UI.Views.Lobby.Ladder.LadderActivity";
        private const string HelpView = "Assets.Scripts.UI.Dialogs.LongTextView";

        /// <summary>
        /// Job 21: two more players are on the server (one in the player's league); the lobby's leaderboard strip
        /// (RaitingScroll) asks for the current league's leaderboard on entry (GetLeaderboard) and shows its rows; the
        /// ladder button opens LadderActivity, whose request (GetLadderLeaderboard) fills the ladder manager and its list of
        /// rows, the group's row with its reward tiles; the NextLeagueDialog the lobby opened on the chips' answer shows the
        /// new league's bet; the help button of the ladder's league widget (its prefab's call, ShowHelpMessage) shows the
        /// ladder's help text (HelpDialog: a ContentDialog holding a LongTextView), which the dialog's close button closes. The season's end shows LadderCompletedDialog with the reward tiles of the server's reward.
        /// </summary>
        private static Func<int, bool> Leagues(StandIns.GameServerState state, StandIns.ServerAccount[] others, Action<string> report)
        {
            int step = 0, at = 0;
            string leaderboard = null, ladder = null, help = null, completed = null;
            return frame =>
            {
                // The ladder's first opening shows the tutorial's ladder page, which holds the season's dialog back.
                TutorialJobs.PassShownPage(frame, report);
                var account = state.Accounts.Values.First(a => !others.Contains(a));
                bool wait = frame - at < 30;
                if (step == 0 && frame > 240 && StripRows().Count > 0)
                {
                    var league = Get(Call("Assets.Scripts.Leagues.LeaguesManager", "get_Instance"), "CurrentLeague");
                    leaderboard = $"the lobby's strip of league {Get(league, "Name")} (bet {Get(league, "Bet")}): {string.Join(", ", StripRows())}";
                    lock (StandIns.GameServer.Sync)
                    {
                        others[0].Chips = account.Chips;
                        account.MoneyWin = 300;
                    }
                    report("server: the player has won 300; user: presses the lobby's ladder button");
                    var view = Call("Assets.Scripts.UI.Views.UIPool.UINavigatorData", "GetViewByType", Game.GetType(LadderView));
                    Call("UINavigator.Core.NavigationController", "Show", view, null, false);
                    step = 2; at = frame;
                }
                else if (step == 2 && Rows().Any(r => r.Contains("Bob")) && frame - at > 30)
                {
                    var next = Find("Assets.Scripts.UI.Views.Lobby.NextLeague.NextLeagueDialog");
                    var group = Component.FindObjectsOfType(Game.GetType("UI.Views.Lobby.Ladder.Holders.GroupHolder")).Cast<Component>().First(h => h.gameObject.activeInHierarchy);
                    ladder = $"ladder: server league {state.LeagueIndex(account.Chips)}, client league {Stored("CurrentLeagueIndex")}, " +
                             $"rank {Stored("LadderRank")}, score {Stored("LadderScore")}, rows {string.Join(", ", Rows())}, group rewards {Tiles(((Component)Get(group, "_rewardContent")).transform)}; " +
                             $"NextLeagueDialog shows bet {Text(next, "_newBetLabel")}, rating {Text(next, "_ratingLabel")}";
                    report("user: presses the help button of the ladder's league widget");
                    var widget = Find("Assets.Scripts.UI.Views.Lobby.Ladder.LadderPositionWigget");
                    widget.GetType().GetMethod("ShowHelpMessage").Invoke(widget, null);
                    step = 3; at = frame;
                }
                else if (step == 3 && Find(HelpView) is Component text && (Screens.Current() ?? "").StartsWith("HelpDialog") && !wait)
                {
                    help = $"HelpDialog shows \"{Text(text, "_textMessage")}\"";
                    report("user: closes the help");
                    CloseDialog(text);
                    step = 4; at = frame;
                }
                else if (step == 4 && (Screens.Current() ?? "").StartsWith("LadderActivity") && !wait)
                {
                    report("user: closes the ladder");
                    var view = Find(LadderView);
                    view.GetType().GetMethod("OnCloseButtonClicked").Invoke(view, null);
                    step = 5; at = frame;
                }
                else if (step == 5 && !(Screens.Current() ?? "").Contains("LadderActivity"))
                {
                    report("server: the ladder season ends");
                    StandIns.GameServer.EndLadderSeason();
                    step = 6; at = frame;
                }
                else if (step == 6 && Find(SeasonView) is Component season && (Screens.Current() ?? "").StartsWith("LadderCompletedDialog") && !wait)
                {
                    completed = $"LadderCompletedDialog: {Text(season, "_leagueTitleLabel")}, {Text(season, "_leagueNameLabel")}, place {Text(season, "_placeLabel")}, " +
                                $"rewards {Tiles((Transform)Get(season, "_content"))} (server: {account.Notifications.Last().Data["reward"].ToString(Newtonsoft.Json.Formatting.None)}), " +
                                $"server notifications {account.Notifications.Count}";
                    report("user: presses the dialog's reward button");
                    season.GetType().GetMethod("OnGetRewardButtonClicked").Invoke(season, null);
                    step = 7; at = frame;
                }
                else if (step == 7 && !(Screens.Current() ?? "").Contains("LadderCompletedDialog") && account.Notifications.Count == 0 && !wait)
                {
                    report($"job leagues done: {leaderboard}; {ladder}; {help}; {completed}, then {account.Notifications.Count}");
                    return false;
                }
                if (frame < 1200)
                    return true;
                report($"job leagues failed at step {step}: screen {Screens.Current()}, rank {Stored("LadderRank")}, strip {string.Join(", ", StripRows())}");
                return false;
            };
        }

        /// <summary>The lobby strip's rows on screen, left first: "rank. name chips" (the chips' text before its sprite).</summary>
        private static System.Collections.Generic.List<string> StripRows()
        {
            return Component.FindObjectsOfType(Game.GetType("UserRaitingPositionView")).Cast<Component>().Where(r => r.gameObject.activeInHierarchy).OrderBy(r => r.transform.GetSiblingIndex())
                .Select(r => $"{r.transform.Find("Position").GetComponent<UnityEngine.UI.Text>().text}. {r.transform.Find("UserName").GetComponent<UnityEngine.UI.Text>().text} " +
                             r.transform.Find("Chips").GetComponent<TMPro.TMP_Text>().text.Split(new[] { "  <sprite" }, StringSplitOptions.None)[0]).ToList();
        }

        /// <summary>
        /// The reward tiles shown under the content, in order and not faded out: chips as their text, a league move as its
        /// kind and the league whose icon it shows, chests as each chest's picture and count.
        /// </summary>
        private static string Tiles(Transform content)
        {
            var tiles = content.Cast<Transform>().Where(t => t.gameObject.activeSelf && (t.GetComponent<CanvasGroup>()?.alpha ?? 1f) > 0f)
                .Select(t => t.GetComponents<Component>().FirstOrDefault(c => c is Services.Rewards.DrawElementsLogic.IDrawLogic)).Where(c => c != null)
                .Select(tile => Get(tile, "_textComponent") != null ? "chips " + Text(tile, "_textComponent")
                    : Get(tile, "_icon") is UnityEngine.UI.Image icon ? $"{Get(tile, "_type")} {(icon.sprite != null ? icon.sprite.name : "none")}"
                    : "chests " + string.Join(" ", tile.GetComponentsInChildren(Game.GetType("Assets.Scripts.Services.Rewards.RewardChest")).Select(c =>
                        $"{((UnityEngine.UI.Image)Get(c, "_chestImage")).sprite?.name} {Text(c, "_amountText")}")));
            return "[" + string.Join(", ", tiles) + "]";
        }

        /// <summary>The ladder list's player rows on screen, top first: "rank. name score".</summary>
        private static System.Collections.Generic.List<string> Rows()
        {
            return Component.FindObjectsOfType(Game.GetType("UI.Views.Lobby.Ladder.Holders.UserHolder")).Cast<Component>().Where(h => h.gameObject.activeInHierarchy)
                .Select(h => $"{Text(h, "_position")}. {Text(h, "_userName")} {Text(h, "_points")}").OrderBy(t => t).ToList();
        }

        private static object Stored(string name) { return EconomyJobs.Stored(name); }

        /// <summary>The image server's part for the test: what a posted picture carries.</summary>
        private static string Upload(System.Net.HttpListenerContext context, byte[] body)
        {
            var text = System.Text.Encoding.ASCII.GetString(body);
            bool png = body.AsSpan().IndexOf(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }) >= 0;
            return $"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} {body.Length} bytes ({context.Request.ContentType?.Split(';')[0]}, " +
                   $"{(png ? "a PNG" : "no PNG")} in part \"{(text.Contains("name=\"file\"") ? "file" : "?")}\", authorization {context.Request.Headers["Authorization"]?.Split(' ')[0]})";
        }
    }
}
