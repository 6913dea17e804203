using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UINavigator.Core.UIViewComponents;

namespace Host
{
    /// <summary>
    /// The account's jobs from the lobby (`--job NAME`), each ending in a line "job NAME done: ..." (or "failed") telling
    /// what the server stand-in and the client hold.
    /// </summary>
    public static class AccountJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string AuthenticationActivity = "Assets.Scripts.LobbyUI.Authentication.AuthenticationActivity";
        private const string SelectionDialog = "Assets.Scripts.Authentication.AccountSelectionDialog";
        private const string DailyBonusView = "Assets.Scripts.UI.Views.Lobby.DailyBonus.DailyBonusActivity";
        private const string BindResultDialog = "Assets.Scripts.Authentication.AccountBindResultDialog";
        private const string ConfirmDialog = "Assets.Scripts.Authentication.AccountChangeConfirmDialog";
        private const string FailedDialog = "Assets.Scripts.LobbyUI.Authentication.AuthenticationFailedDialog";
        private const string AccountRowsHolder = "Assets.Scripts.LobbyUI.Profile.Holders.ProfileAccountsViewHolder";

        /// <summary>Sets the job's steps on the options; false for a job of another file.</summary>
        public static bool Select(string name, BootOptions options)
        {
            var state = options.ServerState ?? new StandIns.GameServerState();
            var step = name switch
            {
                "switch-account" => SwitchAccount(state, options.Report),
                "remove-provider" => RemoveProvider(state, options.Report),
                "works-on-server" => WorksOnServer(state, options.Report),
                "relogin" => Relogin(state, options.Report),
                "sign-in-refused" => SignInRefused(state, options.Report),
                _ => null
            };
            var fromStart = name == "version" || name == "maintenance" ? InLobby(PreloaderCheck(name == "version", state, options.Report))
                : name == "sign-in" ? SignIn(state, options.Report) : null;
            if (step == null && fromStart == null)
                return false;
            options.ServerState = state;
            options.NewGame = name != "sign-in";
            if (fromStart != null)
                options.FromStart = fromStart;
            else
                options.AfterLobby = InLobby(step);
            return true;
        }

        private static Func<BootResult, bool> InLobby(Func<int, bool> step)
        {
            int frames = 0;
            return result => step(frames++);
        }

        private static bool Shown(Component view)
        {
            return view is UIView v && v.ViewState == UIView.State.Shown;
        }

        /// <summary>"MAP with its content CLASS" while the content view of the class is shown in a content dialog, else null.</summary>
        internal static string DialogWithContent(string contentType)
        {
            var content = Hands.Find(contentType);
            var dialog = Shown(content) ? content.GetComponentInParent(typeof(Assets.Scripts.UI.Dialogs.ContentDialog)) as UIView : null;
            return Shown(dialog) ? $"{dialog.MapName} with its content {content.GetType().Name}" : null;
        }

        /// <summary>
        /// Job 1's checks from the start: the job ships its own settings asset (Config/ConnectSettings, a Resources
        /// placeholder, as a build with other settings holds it), with a minimum version above the app's ("version") or
        /// the maintenance flag set ("maintenance"). The preloader then stops with its dialog: MinimumVersionDialog, whose
        /// content shows its text and button text and whose store button (its prefab's call, OnToStoreButtonClicked) the
        /// player presses, or WorksOnServerDialog with its message. The preloader goes no further: no client connects.
        /// </summary>
        private static Func<int, bool> PreloaderCheck(bool version, StandIns.GameServerState state, Action<string> report)
        {
            const string View = "Assets.Scripts.UI.Views.Lobby.MinimumVersion.MinimumVersionView";
            const string Message = "Assets.Scripts.UI.Views.Lobby.Messages.CommonMessageView";
            var settings = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("Config/ConnectSettings").text);
            var app = Application.version.Split('.');
            var minimum = $"{app[0]}.{int.Parse(app[1]) + 1}.0";
            foreach (Newtonsoft.Json.Linq.JObject server in settings.PropertyValues())
            {
                if (version)
                    server["MinimumVersion"] = minimum;
                else
                    server["IsWorkOnServer"] = true;
            }
            Resources.AddPlaceholder("Config/ConnectSettings", new TextAsset(settings.ToString()));
            report(version ? $"settings: MinimumVersion {minimum}, app version {Application.version}" : "settings: IsWorkOnServer true");
            string shown = null, opened = null;
            Application.LogCallback onLog = (message, stack, type) =>
            {
                if (message.StartsWith("Application.OpenURL"))
                    opened = message;
            };
            int shownAt = 0;
            return frame =>
            {
                var name = version ? "version" : "maintenance";
                if (shown == null && (shown = DialogWithContent(version ? View : Message)) != null)
                {
                    var content = Hands.Find(version ? View : Message);
                    Func<string, string> text = field => ((UnityEngine.UI.Text)Hands.Field(content, field)).text;
                    shown += version ? $" (text \"{text("_text")}\", button \"{text("_buttonText")}\")" : $" (\"{text("_text")}\")";
                    shownAt = frame;
                }
                else if (shown != null && frame - shownAt == 30)
                {
                    if (!version)
                    {
                        report($"job maintenance done: {shown}; no client connected (server accounts {state.Accounts.Count})");
                        return false;
                    }
                    Hands.WireChild(View, "ToStoreButton", "OnToStoreButtonClicked");
                    Application.logMessageReceived += onLog;
                    report("user: presses the store button in MinimumVersionDialog");
                    Hands.TapChild(View, "ToStoreButton");
                    Application.logMessageReceived -= onLog;
                }
                else if (shown != null && frame - shownAt == 60)
                {
                    report($"job version done: {shown}; the store button opens {opened ?? "nothing (no Application.OpenURL)"}, the dialog stays ({Screens.Current()}); no client connected (server accounts {state.Accounts.Count})");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job {name} failed: shown {shown ?? "nothing"}, screen {Screens.Current()}");
                return false;
            };
        }

        /// <summary>
        /// The account rows (ProfileAccountsViewHolder: Google and VK rows, the logout button) that the own profile's list
        /// (ProfileAdapter) shows, while the profile is shown; else null.
        /// </summary>
        private static Component ProfileAccountRows()
        {
            var rows = Hands.Find(AccountRowsHolder);
            return rows != null && rows.gameObject.activeInHierarchy && (Screens.Current() ?? "").Contains("ProfileActivity") ? rows : null;
        }

        /// <summary>The row as it shows its provider ("bound", "unbound"), and whether its bind and unbind buttons are on.</summary>
        private static string RowState(Component rows, string row)
        {
            var view = Hands.Field(rows, row);
            Func<string, bool> shown = field => Hands.Field<GameObject>(view, field).activeSelf;
            Func<string, bool> on = field => Hands.Field<UnityEngine.UI.Button>(view, field).interactable;
            var state = shown("_bindedObj") == shown("_unbindedObj") ? "both marks " + shown("_bindedObj") : shown("_bindedObj") ? "bound" : "unbound";
            return $"{state}, buttons {(on("_bindButton") && on("_unbindButton") ? "on" : "off")}";
        }

        /// <summary>Taps the button at the path in the object ("a.b" reaches into the object in a), if it is on and enabled.</summary>
        private static bool Tap(object owner, string buttonPath)
        {
            if (owner == null || !((Component)owner).gameObject.activeInHierarchy)
                return false;
            foreach (var field in buttonPath.Split('.'))
                owner = owner.GetType().GetField(field, Members).GetValue(owner);
            var button = (UnityEngine.UI.Button)owner;
            if (!button.gameObject.activeInHierarchy || !button.interactable)
                return false;
            User.Tap(button.gameObject);
            return true;
        }

        /// <summary>
        /// True once the sign-in activity the lobby opens on entry is shown on top: the player first takes the daily bonus
        /// the lobby opens over it.
        /// </summary>
        private static bool SignInActivityOnTop(Action<string> report)
        {
            var top = (Screens.Current() ?? "").Split(' ')[0];
            if (top == "DailyBonusActivity" && Shown(Hands.Find(DailyBonusView)) && Hands.TapButton(DailyBonusView, "_takeButton", "OnTakeButtonClicked"))
                report("user: takes the daily bonus");
            return top == "AuthenticationActivity" && Shown(Hands.Find(AuthenticationActivity));
        }

        /// <summary>The sign-in buttons (AuthView: device, Google, VK) inside the screen, or null.</summary>
        private static Component SignInButtons(Component screen)
        {
            return screen?.GetComponentInChildren(typeof(UnityEngine.Object).Assembly.GetType("Assets.Scripts.PreloaderUI.AuthView"));
        }

        /// <summary>Half a second after the lobby's sign-in activity is on top, the player presses its VK button; true on the frame he does.</summary>
        private static Func<bool> PressVk(Action<string> report)
        {
            int onTop = 0;
            return () =>
            {
                if (!SignInActivityOnTop(report) || ++onTop <= 30 || !Tap(Hands.Find(AuthenticationActivity), "_vkButton"))
                    return false;
                report("user: presses _vkButton in AuthenticationActivity");
                return true;
            };
        }

        /// <summary>
        /// Job 2's refused sign-in: VK refuses the player (the sign-in stand-in's Refuse, which DURAK_SIGNIN_REFUSE=1 sets);
        /// the lobby's sign-in activity shows AuthenticationFailedDialog with its content, whose OK button (wired by its
        /// code) closes it; nothing is bound.
        /// </summary>
        private static Func<int, bool> SignInRefused(StandIns.GameServerState state, Action<string> report)
        {
            state.StartChips = state.LeagueBets[0];
            state.DailyBonusChips = 0;
            StandIns.LocalSignIn.Refuse = true;
            var pressVk = PressVk(report);
            int step = 0;
            string shown = null;
            return frame =>
            {
                if (step == 0 && pressVk())
                    step = 1;
                else if (step == 1 && (shown = DialogWithContent(FailedDialog)) != null && Tap(Hands.Find(FailedDialog), "_okButton"))
                {
                    report("user: presses OK in AuthenticationFailedDialog");
                    step = 2;
                }
                else if (step == 2 && SignInActivityOnTop(report))
                {
                    report($"job sign-in-refused done: {shown}; its OK button closes it ({Screens.Current()}); server VK id {state.Accounts.Values.Single().VkId ?? "none"}, client VK {VkStatus()}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job sign-in-refused failed at step {step}: screen {Screens.Current()}");
                return false;
            };
        }

        /// <summary>
        /// Job 2's sign-in on the preloader's panel, from the start with fresh data: the server holds an account bound to the
        /// VK user. The player presses Google in the panel's sign-in buttons (AuthView) while the sign-in stand-in refuses (its
        /// Refuse, which DURAK_SIGNIN_REFUSE=1 sets): AuthenticationFailedDialog shows over the panel, whose OK he presses.
        /// With the sign-in accepting he presses VK and reaches the lobby as that account; no account is made.
        /// </summary>
        private static Func<BootResult, bool> SignIn(StandIns.GameServerState state, Action<string> report)
        {
            const string Panel = "Assets.Scripts.PreloaderUI.PreloaderAuthView";
            var account = state.CreateAccount("VkPlayer");
            account.VkId = StandIns.LocalSignIn.Id;
            StandIns.LocalSignIn.Refuse = true;
            int step = 0, stepAt = 0, frame = 0;
            string refused = null, pressed = null;
            return result =>
            {
                frame++;
                var panel = Hands.Find(Panel);
                var mark = panel == null ? null : Hands.Field<GameObject>(panel, "_loadingObj");
                var onPanel = panel != null && (bool)panel.GetType().GetProperty("IsVisible").GetValue(panel) && DialogWithContent(FailedDialog) == null;
                var button = step == 0 ? "_googlePlayButton" : "_vkButton";
                if ((step == 0 || step == 2) && !onPanel)
                    stepAt = frame;
                else if ((step == 0 || step == 2) && frame - stepAt > 30 && Tap(SignInButtons(panel), button))
                {
                    report($"user: presses {button} in the sign-in panel's AuthView{(step == 0 ? " (Google refuses)" : "")}");
                    pressed = $"the loading mark {(mark.activeSelf ? "shows" : "stays hidden")}";
                    step++;
                }
                else if (step == 1 && DialogWithContent(FailedDialog) is string shown && Tap(Hands.Find(FailedDialog), "_okButton"))
                {
                    refused = $"{pressed}, then {shown} over the panel with the mark {(mark.activeSelf ? "shown" : "hidden")}";
                    report("user: presses OK in AuthenticationFailedDialog");
                    StandIns.LocalSignIn.Refuse = false;
                    step = 2;
                }
                else if (step == 3 && result.LobbyReached && result.PlayerId == account.Id && account.IsOnline)
                {
                    report($"job sign-in done: Google refusing, {refused}; VK accepting, {pressed}, then the lobby is reached as the VK user's account {account.Id}; server accounts {state.Accounts.Count}");
                    return false;
                }
                if (frame < 1800)
                    return true;
                report($"job sign-in failed at step {step}: screen {Screens.Current()}, player {EconomyJobs.Stored("PlayerId")}, server accounts {state.Accounts.Count}");
                return false;
            };
        }

        /// <summary>
        /// Job 3, switching accounts: the VK user is already bound to another account; signing in with VK from the lobby's
        /// sign-in activity offers the switch (SwitchAccount: AccountSelectionDialog with both accounts); the player enters
        /// the other one, confirms (AccountChangeConfirmDialog: the device account has no provider bound) and is signed in
        /// with its token. The device account's chips stay in the lowest league, so no new league's dialog covers the
        /// activity.
        /// </summary>
        private static Func<int, bool> SwitchAccount(StandIns.GameServerState state, Action<string> report)
        {
            var other = state.CreateAccount("VkPlayer");
            other.VkId = StandIns.LocalSignIn.Id;
            state.StartChips = state.LeagueBets[0];
            state.DailyBonusChips = 0;
            int step = 0, stepAt = 0;
            string before = null;
            var pressVk = PressVk(report);
            return frame =>
            {
                var player = (string)EconomyJobs.Stored("PlayerId");
                if (step == 0 && pressVk())
                {
                    before = player;
                    step = 1; stepAt = frame;
                }
                else if (step == 1 && frame - stepAt > 30 && Tap(Hands.Find(SelectionDialog), "_newAccountView._enterButton"))
                {
                    report("user: enters the other account in AccountSelectionDialog");
                    step = 2; stepAt = frame;
                }
                else if (step == 2 && frame - stepAt > 30 && Tap(Hands.Find(ConfirmDialog), "_confirmButton"))
                {
                    report("user: confirms in AccountChangeConfirmDialog");
                    step = 3;
                }
                else if (step == 3 && player == other.Id && other.IsOnline)
                {
                    report($"job switch-account done: player {before} -> {player} (the VK user's account, online {other.IsOnline}); device account online {state.Accounts[before].IsOnline}");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job switch-account failed at step {step}: player {player}, screen {Screens.Current()}");
                return false;
            };
        }
    
        /// <summary>
        /// Job 3, the profile's account rows: the player binds VK from the lobby's sign-in activity (BindProvider) and closes
        /// the bind result; he opens his profile, whose list shows the account rows, and presses the VK row's unbind button
        /// (RemoveProvider), which the server answers with the providers left (BindProvider): the row shows VK unbound and
        /// AccountBindResultDialog shows, closed by its OK. He then binds Google from its row. The server is then given an
        /// account for the VK user, so the VK row's bind is answered SwitchAccount: the rows show AccountSelectionDialog.
        /// </summary>
        private static Func<int, bool> RemoveProvider(StandIns.GameServerState state, Action<string> report)
        {
            state.StartChips = state.LeagueBets[0];
            state.DailyBonusChips = 0;
            int step = 0, stepAt = 0;
            var bindVk = BindVk(state, report);
            string bound = null, removed = null, google = null, closed = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single(a => a.Name != "VkPlayer");
                var vk = VkStatus();
                var rows = ProfileAccountRows();
                var result = DialogWithContent(BindResultDialog);
                bool wait = frame - stepAt <= 30;
                if (step == 0 && bindVk(frame))
                {
                    bound = $"server VK id {account.VkId}, client VK {vk}";
                    step = 1; stepAt = frame;
                }
                else if (step == 1 && !wait && rows == null)
                {
                    ProfileJobs.OpenProfile(report);
                    stepAt = frame;
                }
                else if (step == 1 && !wait && Tap(rows, "_vkView._unbindButton"))
                {
                    report("user: presses the VK row's unbind button in the profile");
                    step = 2; stepAt = frame;
                }
                else if (step == 2 && account.VkId == null && !vk && result != null && rows != null)
                {
                    removed = $"server VK id {account.VkId ?? "none"}, client VK {vk}; the VK row {RowState(rows, "_vkView")}; {result}";
                    step = 3; stepAt = frame;
                }
                else if (step == 3 && !wait && Tap(Hands.Find(BindResultDialog), "_okButton"))
                {
                    report("user: presses OK in AccountBindResultDialog");
                    step = 4; stepAt = frame;
                }
                else if (step == 4 && result == null && closed == null)
                    closed = $"its OK closed it ({Screens.Current()})";
                else if (step == 4 && !wait && Tap(rows, "_googleView._bindButton"))
                {
                    report("user: presses the Google row's bind button in the profile");
                    step = 5; stepAt = frame;
                }
                else if (step == 5 && account.GoogleId != null && ProviderStatus("Google") && result != null && rows != null)
                {
                    google = $"server Google id {account.GoogleId}, client Google {ProviderStatus("Google")}; the Google row {RowState(rows, "_googleView")}; {result}";
                    step = 6; stepAt = frame;
                }
                else if (step == 6 && !wait && Tap(Hands.Find(BindResultDialog), "_okButton"))
                {
                    report("user: presses OK in AccountBindResultDialog");
                    var other = state.CreateAccount("VkPlayer");
                    other.VkId = StandIns.LocalSignIn.Id;
                    report($"server: the VK user {other.VkId} has an account of his own, {other.Id}");
                    step = 7; stepAt = frame;
                }
                else if (step == 7 && !wait && Tap(rows, "_vkView._bindButton"))
                {
                    report("user: presses the VK row's bind button in the profile");
                    step = 8; stepAt = frame;
                }
                else if (step == 8 && frame - stepAt > 120)
                {
                    var screens = Screens.Current() ?? "";
                    var selections = screens.Split(' ').Count(name => name == "AccountSelectionDialog");
                    report($"job remove-provider done: bound ({bound}), then removed: {removed}, {closed}; " +
                           $"Google bound: {google}; the VK row's bind with the VK user's own account: AccountSelectionDialog shown {selections} time(s) ({screens}), " +
                           $"the VK row {RowState(Hands.Find(AccountRowsHolder), "_vkView")}");
                    return false;
                }
                if (frame < 1500)
                    return true;
                report($"job remove-provider failed at step {step}: server VK id {account?.VkId ?? "none"}, client VK {vk}, screen {Screens.Current()}");
                return false;
            };
        }

        /// <summary>
        /// The player binds VK from the lobby's sign-in activity: half a second after it is on top he presses its VK button;
        /// once the server and the client hold VK bound (BindProvider), he presses OK in the bind result
        /// (AccountBindResultDialog). Called each frame; true on the frame OK is pressed (job 3, and job 23's sign-in page).
        /// </summary>
        internal static Func<int, bool> BindVk(StandIns.GameServerState state, Action<string> report)
        {
            int pressedAt = -1;
            var pressVk = PressVk(report);
            return frame =>
            {
                var account = state.Accounts.Values.SingleOrDefault(a => a.IsOnline);
                if (pressedAt < 0 && pressVk())
                    pressedAt = frame;
                else if (pressedAt >= 0 && account?.VkId != null && VkStatus() && frame - pressedAt > 30 && Tap(Hands.Find(BindResultDialog), "_okButton"))
                {
                    report("user: presses OK in AccountBindResultDialog");
                    return true;
                }
                return false;
            };
        }

        private static bool VkStatus() => ProviderStatus("VK");

        /// <summary>Whether the client holds the provider as bound to the signed-in account (PlayerDataStorage.AuthProvidersInfo).</summary>
        private static bool ProviderStatus(string provider)
        {
            var info = EconomyJobs.Stored("AuthProvidersInfo");
            var statuses = (System.Collections.IDictionary)info?.GetType().GetProperty("ProviderStatuses").GetValue(info);
            var key = statuses == null ? null : Enum.Parse(statuses.GetType().GetGenericArguments()[0], provider);
            return statuses != null && statuses.Contains(key) && (bool)statuses[key];
        }
    
        /// <summary>
        /// Job 8's "server busy" (and job 1's maintenance answer): works begin on the server while the player is in the
        /// lobby; the table list's next request is answered works_on_server, and the lobby shows its text in
        /// WorksOnServerDialog (WorksOnServerView). Once the works end, the dialog's check button (its prefab's call,
        /// OnCheckButtonButtonClicked) reads the settings, reconnects and closes it; the player is signed in again.
        /// </summary>
        private static Func<int, bool> WorksOnServer(StandIns.GameServerState state, Action<string> report)
        {
            const string View = "Assets.Scripts.UI.Views.MultipleConnect.WorksOnServerView";
            var lobby = typeof(UnityEngine.Object).Assembly.GetType("Assets.Scripts.UI.LobbyManager");
            // The client's sign-in (AuthManager.IsAuthorized): off from the server change until the new connection's sign-in,
            // frames apart, while the server may see the old connection go and the new one sign in between two frames.
            var auth = typeof(UnityEngine.Object).Assembly.GetType("Assets.Scripts.UI.AuthManager");
            Func<bool> signedIn = () => (bool)auth.GetProperty("IsAuthorized").GetValue(auth.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null));
            int step = 0, stepAt = 0;
            bool wentOffline = false;
            string shown = null;
            return frame =>
            {
                var account = state.Accounts.Values.Single();
                var view = Hands.Find(View);
                if (step == 0 && frame == 60)
                {
                    lock (StandIns.GameServer.Sync) state.WorksOnServer = "Works on the server";
                    report("server: works begin; the lobby's table list asks for its rooms (LobbyManager.UpdateRooms)");
                    lobby.GetMethod("UpdateRooms").Invoke(lobby.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null), null);
                    step = 1;
                }
                else if (step == 1 && view != null && view.gameObject.activeInHierarchy)
                {
                    shown = $"{Screens.Current()?.Split(' ')[0]} shows \"{((UnityEngine.UI.Text)view.GetType().GetField("_text", Members).GetValue(view)).text}\"";
                    step = 2; stepAt = frame;
                }
                else if (step == 2 && frame - stepAt > 30)
                {
                    lock (StandIns.GameServer.Sync) state.WorksOnServer = null;
                    report("server: works end; user: presses the dialog's check button");
                    view.GetType().GetMethod("OnCheckButtonButtonClicked").Invoke(view, null);
                    step = 3;
                }
                else if (step == 3 && (wentOffline |= !signedIn()) && !(Screens.Current() ?? "").Contains("WorksOnServerDialog") && signedIn() && account.IsOnline)
                {
                    report($"job works-on-server done: {shown}; after the works the check closes it and the player {account.Id} is signed in again");
                    return false;
                }
                if (frame < 900)
                    return true;
                report($"job works-on-server failed at step {step}: shown {shown ?? "nothing"}, screen {Screens.Current()}, online {account.IsOnline}");
                return false;
            };
        }
    
        /// <summary>
        /// Job 8's relogin screen: the player binds VK (<see cref="BindVk"/>), then presses logout in the profile's account
        /// rows, which clears the stored tokens, signs out and reconnects (the server ends the session); the relogin screen
        /// (ReloginActivity) shows. Its new game button shows NewGameDialog with its content, whose OK button quits the
        /// application (Application.Quit; the host goes on), and whose close button he presses. He then presses VK in the
        /// screen's sign-in buttons (AuthView): the screen's loading mark shows, and he is signed in again as the same
        /// account; the screen closes on the server's Authorize. The server's log counts the GetChips requests while he is
        /// signed out (from the logout to the VK press; the lobby inits once, not every frame), and, after the relogin's
        /// Authorization, the lobby asks for its rooms again (GetRooms) within 120 frames.
        /// </summary>
        private static Func<int, bool> Relogin(StandIns.GameServerState state, Action<string> report)
        {
            const string Relogin = "Assets.Scripts.LobbyUI.Relogin.ReloginActivity";
            const string NewGame = "Assets.Scripts.LobbyUI.Authentication.NewGameDialog";
            bool pressed = false, wentOffline = false;
            string signedOut = null, newGame = null, vk = null, closed = null;
            int shownAt = 0, boundAt = -1, closedAt = 0;
            // The server's log, on its threads: phase 1 counts GetChips (signed out), 2 waits for the relogin's
            // Authorization, 3 counts GetRooms.
            int phase = 0, chipsAsked = 0, roomsAsked = 0;
            state.StartChips = state.LeagueBets[0];
            state.DailyBonusChips = 0;
            var bindVk = BindVk(state, report);
            return frame =>
            {
                if (frame == 0)
                {
                    var log = StandIns.GameServer.Log;
                    StandIns.GameServer.Log = line =>
                    {
                        log?.Invoke(line);
                        var words = line.Split(' ');
                        if (words.Length < 3)
                            return;
                        if (Volatile.Read(ref phase) == 1 && words[1] == "<-" && words[2] == "GetChips")
                            Interlocked.Increment(ref chipsAsked);
                        else if (words[1] == "->" && words[2] == "Authorization")
                            Interlocked.CompareExchange(ref phase, 3, 2);
                        else if (Volatile.Read(ref phase) == 3 && words[1] == "<-" && words[2] == "GetRooms")
                            Interlocked.Increment(ref roomsAsked);
                    };
                }
                var account = state.Accounts.Values.Single();
                var relogin = Hands.Find(Relogin);
                if (boundAt < 0 && bindVk(frame))
                    boundAt = frame;
                else if (boundAt >= 0 && frame == boundAt + 30)
                    ProfileJobs.OpenProfile(report);
                else if (!pressed && boundAt >= 0 && frame > boundAt + 60 && Tap(ProfileAccountRows(), "_logoutButton"))
                {
                    report("user: presses logout in the profile");
                    pressed = true;
                    Volatile.Write(ref phase, 1);
                }
                else if (signedOut == null && pressed && (wentOffline |= !account.IsOnline) && (Screens.Current() ?? "").StartsWith("ReloginActivity"))
                {
                    var saver = Hands.Find("Zentenex.Helper.ClientOnlySaver");
                    var table = saver.GetType().GetProperty("SmartHashtable").GetValue(saver);
                    var access = (string)table.GetType().GetMethod("GetString", new[] { typeof(string), typeof(string) }).Invoke(table, new object[] { "access", "none" });
                    signedOut = $"{Screens.Current().Split(' ')[0]} shown; player {account.Id} (VK id {account.VkId}) signed out (online {account.IsOnline}), stored token \"{access}\"";
                    shownAt = frame;
                }
                else if (signedOut != null && newGame == null && frame - shownAt > 30 && Shown(relogin) && Tap(relogin, "_newGameButton"))
                {
                    report("user: presses the new game button in ReloginActivity");
                    newGame = "";
                }
                else if (newGame == "" && DialogWithContent(NewGame) is string dialog && Tap(Hands.Find(NewGame), "_okButton"))
                {
                    report("user: presses OK in NewGameDialog, then its close button");
                    newGame = $"its new game button shows {dialog}, whose OK button quits (Application.Quit: quit requested {Application.quitRequested})";
                    ProfileJobs.CloseDialog(Hands.Find(NewGame));
                    shownAt = frame;
                }
                else if (newGame?.Length > 0 && vk == null && frame - shownAt > 30 && (Screens.Current() ?? "").StartsWith("ReloginActivity") && Tap(SignInButtons(relogin), "_vkButton"))
                {
                    report("user: presses _vkButton in ReloginActivity's AuthView");
                    Volatile.Write(ref phase, 2);
                    signedOut += $", chips asked {Volatile.Read(ref chipsAsked)} times while signed out";
                    vk = $"its VK button (AuthView) shows the loading mark ({Hands.Field<GameObject>(relogin, "_loadingObj").activeSelf})";
                }
                else if (vk != null && closed == null && account.IsOnline && (string)EconomyJobs.Stored("PlayerId") == account.Id && !(Screens.Current() ?? "").Contains("ReloginActivity"))
                {
                    closed = $"then signs in again as player {account.Id} (online {account.IsOnline}, server accounts {state.Accounts.Count}): ReloginActivity closed, the lobby's {Screens.Current()} on top";
                    closedAt = frame;
                }
                else if (closed != null && Volatile.Read(ref roomsAsked) > 0)
                {
                    report($"job relogin done: {signedOut}; {newGame}; {vk}, {closed}, then the lobby asks for its rooms again");
                    return false;
                }
                if (frame < 900 && (closed == null || frame - closedAt < 120))
                    return true;
                report($"job relogin failed: bound {boundAt >= 0}, pressed {pressed}, shown {signedOut ?? "nothing"}, new game {newGame ?? "not pressed"}, VK {vk ?? "not pressed"}, " +
                       $"{closed ?? "not signed in again"}, rooms asked {Volatile.Read(ref roomsAsked)} times after it, screen {Screens.Current()}, online {account.IsOnline}");
                return false;
            };
        }
    }
}
