using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Multiplayer;
using Assets.Multiplayer.Social;
using Assets.Scripts.UI.Notifications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using Zentenex.Architecture.BaseClasses;

namespace Host
{
    /// <summary>
    /// The social jobs run once the lobby is reached (`--job NAME`): the player's taps and the other players' requests
    /// (simulated players, <see cref="RemotePlayer"/>), frame by frame, and a last line "job NAME done: ..." or
    /// "job NAME failed: ..." telling what the server stand-in and the client hold.
    /// </summary>
    public static partial class SocialJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string AnswerDialog = "Assets.Scripts.GameTableUI.Views.Views.Shared.AnswerInviteToRoom.AnswerInviteToRoomDialog";
        internal const string Header = "Assets.Scripts.UI.Views.Lobby.Header.HeaderView";
        private static readonly Assembly Game = typeof(MultiplayerController).Assembly;

        /// <summary>Whether the lobby header's social button is there, its prefab's call (the social screen shown) wired on the shown copy.</summary>
        internal static bool SocialButton()
        {
            return Hands.WireChild(Header, "SocialButton", view => () => Assets.Scripts.Helpers.UINavigationHelper.ShowUnique("SocialActivity"));
        }

        /// <summary>Taps the lobby header's social button.</summary>
        internal static string TapSocialButton()
        {
            return Hands.TapChild(Header, "SocialButton") ? "user: presses the lobby's social button" : null;
        }

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            options.ServerState = options.ServerState ?? new GameServerState();
            switch (name)
            {
                case "room-invite":
                    options.AfterLobby = Steps(RoomInvite(options.ServerState, options.Report), "room-invite", options.Report);
                    return true;
                case "referral":
                    options.AfterLobby = Steps(Referral(options.ServerState, options.Report), "referral", options.Report);
                    return true;
                case "friends":
                    options.AfterLobby = Steps(FriendsJobs.Friends(options.ServerState, options.Report), "friends", options.Report);
                    return true;
                case "push":
                    options.AfterLobby = Steps(Push(options.ServerState, options.Report), "push", options.Report);
                    return true;
                case "chat":
                    options.AfterLobby = Steps(Chat(options.ServerState, options.Report), "chat", options.Report);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A job's steps in turn, each an action once its condition has held for a quarter of a second (checked once a frame
        /// under the server's lock; a view just shown wires its buttons in its first frames); the job fails when a step
        /// waits longer than <paramref name="waitFrames"/> frames (15 seconds unless the job says otherwise).
        /// </summary>
        internal static Func<BootResult, bool> Steps(List<Step> steps, string job, Action<string> report, int waitFrames = 900)
        {
            int index = 0, waited = 0, held = 0;
            return result =>
            {
                if (index >= steps.Count) return false;
                bool ready;
                lock (GameServer.Sync) ready = steps[index].Ready(result);
                held = ready ? held + 1 : 0;
                if (held < 15)
                {
                    if (++waited < waitFrames) return true;
                    report($"job {job} failed waiting for: {steps[index].What}");
                    return false;
                }
                string line;
                lock (GameServer.Sync) line = steps[index].Act(result);
                if (line != null) report(line);
                index++;
                waited = held = 0;
                return index < steps.Count;
            };
        }

        /// <summary>One step of a job: what it waits for, the condition, and the action (which returns the line to report, or null).</summary>
        internal sealed class Step
        {
            public readonly string What;
            public readonly Func<BootResult, bool> Ready;
            public readonly Func<BootResult, string> Act;

            public Step(string what, Func<BootResult, bool> ready, Func<BootResult, string> act)
            {
                What = what;
                Ready = ready;
                Act = act;
            }
        }

        /// <summary>The VK user's friends for the VK API stand-in (DURAK_VK_FRIENDS), Vera and Ivan unless set.</summary>
        internal static void VkFriendsByDefault()
        {
            if (Environment.GetEnvironmentVariable("DURAK_VK_FRIENDS") == null)
                Environment.SetEnvironmentVariable("DURAK_VK_FRIENDS", "7001:Vera,7002:Ivan");
        }

        internal static ServerAccount Me(GameServerState state, BootResult result)
        {
            return result.PlayerId == null ? null : state.Accounts.TryGetValue(result.PlayerId, out var me) ? me : null;
        }

        /// <summary>The notice over every screen (NotificationsController's first child), while it shows this kind from this player.</summary>
        private static Notification Shown(string type, ServerAccount from)
        {
            if (!NotificationsController.IsInitialized) return null;
            var notice = NotificationsController.Instance.transform.GetChild(0).GetComponent<Notification>();
            return notice.IsShown && notice.Data?.Type == type && notice.Data.PlayerInfo?.PlayerId == from.Id ? notice : null;
        }

        /// <summary>
        /// True once the lobby's table list, or the sign-in offer over it (which stays until a sign-in), is the screen on
        /// top; until then the player presses the back key (Escape) every other frame, closing the dialogs the lobby opens
        /// on entry one by one (a notification due while the next league's dialog is on top is dropped); it holds once
        /// nothing more has opened for three seconds.
        /// </summary>
        internal static bool BackToLobby()
        {
            _atLobbyFor = AtLobby() ? _atLobbyFor + 1 : 0;
            return _atLobbyFor > 180;
        }

        private static int _atLobbyFor;

        private static bool AtLobby()
        {
            var current = NavigationController.IsInitialized ? NavigationController.Instance.CurrentView : null;
            bool atLobby = current != null && (current.MapName == "SelectTableActivity" || current.MapName == "AuthenticationActivity");
            UnityEngine.Input.SimulateKey(KeyCode.Escape, !atLobby && Time.frameCount % 2 == 0);
            return atLobby;
        }

        /// <summary>The navigator's screen on top, while it is the one of this name and shown; else null.</summary>
        internal static UIView Current(string mapName)
        {
            var view = NavigationController.IsInitialized ? NavigationController.Instance.CurrentView : null;
            return view != null && view.MapName == mapName && IsShown(view) ? view : null;
        }

        internal static bool IsShown(Component view)
        {
            return view is UIView v && v.ViewState == UIView.State.Shown;
        }

        /// <summary>The button in the view's field, while it is on screen and can be pressed; else null.</summary>
        internal static UnityEngine.UI.Button Button(Component view, string buttonField)
        {
            var button = view == null ? null : view.GetType().GetField(buttonField, Members).GetValue(view) as UnityEngine.UI.Button;
            return button != null && button.gameObject.activeInHierarchy && button.interactable ? button : null;
        }

        /// <summary>Taps a button the view wires itself (in its code), once it is on screen and can be pressed.</summary>
        internal static bool Tap(Component view, string buttonField)
        {
            var button = Button(view, buttonField);
            if (button != null) User.Tap(button.gameObject);
            return button != null;
        }

        /// <summary>A view's scene object built as its scene or prefab holds it, with blank placeholders for its references.</summary>
        private static Component Build(string typeName, string avatar, params string[] fields)
        {
            var go = new GameObject(typeName.Substring(typeName.LastIndexOf('.') + 1), typeof(RectTransform));
            go.SetActive(false);
            var view = go.AddComponent(Game.GetType(typeName));
            Placeholders.Fill(view, fields);
            if (avatar != null) Scenes.AvatarIcon(view, avatar);
            go.SetActive(true);
            return view;
        }

        /// <summary>
        /// Job 13. A friend (a simulated player, Pal) sits at his table waiting for players; another (Mate) is online in
        /// the lobby. Both ask the player to be friends: the notice shows each request and its accept makes them friends.
        /// Pal invites the player to his table: the notice shows it, declining opens the answer dialog, whose "no" tells Pal.
        /// Pal invites him again: accepting from the notice seats him at Pal's table and tells Pal "ok". At the table the
        /// player invites his friends as the table's friends block does: its "invite all" (RoomInviteAllAvailable) and a
        /// friend's invite button (RoomInvite) each reach Mate, the one friend still free.
        /// </summary>
        private static List<Step> RoomInvite(GameServerState state, Action<string> report)
        {
            var pal = state.CreateAccount("Pal");
            var mate = state.CreateAccount("Mate");
            var room = new ServerRoom("room-of-" + pal.Id) { PlayersExpected = 3, CardsCount = 36, GameKind = "Transfer", Bet = state.LeagueBets[0] };
            room.Seats.Add(new ServerSeat { PlayerId = pal.Id, Name = pal.Name, Account = pal });
            pal.Room = room;
            state.Rooms.Add(room);
            RemotePlayer palClient = null, mateClient = null;
            ServerAccount me = null;
            Component header = null, holder = null;
            string friends = null, declined = null, accepted = null;
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => (me = Me(state, r)) != null && SocialModel.Instance.WasDataValidationCompleted && BackToLobby(), r =>
                {
                    palClient = new RemotePlayer(pal, state);
                    mateClient = new RemotePlayer(mate, state);
                    return "others: Pal and Mate come online";
                }),
                new Step("Pal and Mate signed in", r => pal.IsOnline && mate.IsOnline, r => { palClient.Send("SendInvite", new JObject { { "To", me.Id } }); return "others: Pal asks the player to be friends"; }),
                new Step("Pal's friend request shown", r => Shown("EvtInvite", pal) != null, r =>
                {
                    Shown("EvtInvite", pal).OnAcceptInviteToFriend();
                    mateClient.Send("SendInvite", new JObject { { "To", me.Id } });
                    return "user: accepts Pal's request on the notice; others: Mate asks the player to be friends";
                }),
                new Step("Mate's friend request shown", r => Shown("EvtInvite", mate) != null, r => { Shown("EvtInvite", mate).OnAcceptInviteToFriend(); return "user: accepts Mate's request on the notice"; }),
                new Step("the client knows both friends", r => SocialModel.Instance.GetFriendDataById(pal.Id) != null && SocialModel.Instance.GetFriendDataById(mate.Id) != null, r =>
                {
                    friends = $"friends {pal.Name} {me.Friends.Contains(pal.Id)}, {mate.Name} {me.Friends.Contains(mate.Id)}";
                    palClient.Send("RoomInvite", new JObject { { "PlayerId", me.Id } });
                    return "others: Pal invites the player to his table";
                }),
                new Step("Pal's table invite shown", r => Shown("RoomInvite", pal) != null, r => { Shown("RoomInvite", pal).OnDeclineInviteToTable(); return "user: turns down the invite on the notice"; }),
                new Step("the answer dialog shown", r => IsShown(Hands.Find(AnswerDialog)), r => Tap(Hands.Find(AnswerDialog), "_noButton") ? "user: answers \"no\" in the answer dialog" : null),
                new Step("Pal heard the answer", r => palClient.Received("RoomInviteResult").Count == 1, r =>
                {
                    declined = $"declined from the answer dialog: server answer {room.Invites[me.Id].Item1}, Pal heard {palClient.Received("RoomInviteResult")[0]["result"]}";
                    palClient.Send("RoomInvite", new JObject { { "PlayerId", me.Id } });
                    return "others: Pal invites the player again";
                }),
                new Step("Pal's second invite shown", r => Shown("RoomInvite", pal) != null, r => { Shown("RoomInvite", pal).OnAcceptInviteToTable(); return "user: accepts the invite on the notice"; }),
                new Step("the player seated at Pal's table", r => room.Seat(me.Id) != null && palClient.Received("RoomInviteResult").Count == 2, r =>
                {
                    accepted = $"accepted from the notice: seated at {room.Id} with {room.Seats.Count} players, server answer {room.Invites[me.Id].Item1}, Pal heard {palClient.Received("RoomInviteResult")[1]["result"]}";
                    // The table's friends block and one friend's row, as the table's invite panel shows them.
                    header = Build("Assets.Scripts.GameTableUI.Views.Views.Shared.FriendsListGameUI.FriendsBlockTableHeader", null, "_blockNameLabel", "_inviteAllButton");
                    holder = Build("Assets.Scripts.GameTableUI.Views.Views.Shared.InviteToTableGameUI.InviteToTableFriendHolder", "_avatar._avatar", "_inviteButton",
                        "_avatar._avatar", "_avatar._nameLabel", "_avatar._status._states", "_avatar._status._canvasGroups", "_avatar._vipObj");
                    holder.GetType().GetMethod("Repaint").Invoke(holder, new object[] { SocialModel.Instance.GetFriendDataById(mate.Id), InviteToTableStatus.NotSent });
                    return null;
                }),
                new Step("the friends block ready", r => Button(header, "_inviteAllButton") != null, r => Tap(header, "_inviteAllButton") ? "user: presses \"invite all\" in the table's friends block" : null),
                new Step("Mate invited", r => mateClient.Received("RoomInvite").Count == 1 && Button(holder, "_inviteButton") != null, r => Tap(holder, "_inviteButton") ? "user: presses Mate's invite button" : null),
                new Step("Mate invited again", r => mateClient.Received("RoomInvite").Count == 2, r =>
                {
                    var invites = mateClient.Received("RoomInvite");
                    report($"job room-invite done: {friends}; {declined}; {accepted}; Mate got {invites.Count} invites to {string.Join(", ", invites.Select(i => (string)i["room"]?["Id"]).Distinct())}, Pal {palClient.Received("RoomInvite").Count}");
                    palClient.Dispose();
                    mateClient.Dispose();
                    return null;
                }),
            };
        }

        /// <summary>
        /// Job 14. The header's referral button opens the referral dialog with the player's code; its "enter the code from a
        /// message" button opens the code dialog, where the player types another player's (Mentor's, a simulated player
        /// online) code, keeps "add to friends" on and sends it (ReferralCode): Mentor becomes his referrer and friend, both
        /// are credited the referral chips and get the server's "Referral" notice: the player's (MasterAdded) shows the
        /// reward dialog (ReferralNofitications), whose take button adds the reward to the client's chips and completes the
        /// notice; Mentor hears his (SlaveAdded). The invite-friends dialog's share button shares the player's code through
        /// the share sheet. The header's VK button opens the VK settings: its invite button, while VK is not signed in, shows
        /// the VK friends error, which the player closes; he signs in to VK, the game's group shows "join", he joins it
        /// (through the VK API stand-in) and it shows "go to the group"; the invite button then opens the VK friends screen
        /// listing his VK friends, and a friend's button sends the VK invitation and tells the server (AddInvitedProviderId).
        /// </summary>
        private static List<Step> Referral(GameServerState state, Action<string> report)
        {
            const string ReferralView = "Assets.Scripts.UI.Views.Lobby.Referal.ReferralView";
            const string CodeDialog = "Assets.Scripts.UI.Views.Lobby.Referal.EnterCodeFromMessageDialog";
            const string RewardView = "Assets.Scripts.UI.Views.Lobby.Referal.ReferralRewardView";
            const string InviteDialog = "Assets.Scripts.UI.Views.Shared.SocialActivity.FriendsTab.InviteFriendsDialog";
            const string VkSettings = "Assets.Scripts.UI.Views.Lobby.VKSettings.VkSettingsActivity";
            const string MessageView = "Assets.Scripts.UI.Views.Lobby.Messages.CommonMessageView";
            VkFriendsByDefault();
            var mentor = state.CreateAccount("Mentor");
            long mentorChips = mentor.Chips, myChips = 0;
            ServerAccount me = null;
            RemotePlayer mentorClient = null;
            string shown = null, refused = null, taken = null, notice = null, shared = null, error = null, group = null, listed = null;
            Func<string, string> field = name => (Hands.Find(VkSettings)?.GetType().GetField(name, Members).GetValue(Hands.Find(VkSettings)) as UnityEngine.UI.Text)?.text;
            Func<Assets.VkApiForMobile.Scripts.VkSocialPlatform> vk = () => Assets.Scripts.Social.SocialManager.UnsafeGetPlatform<Assets.VkApiForMobile.Scripts.VkSocialPlatform>("VkSocialPlatform");
            Func<bool> inviteButton = () => Hands.WireChild(VkSettings, "InviteButton", "OnInviteButtonClicked");
            Func<JToken> mentorNotice = () => mentorClient.Received("PlayerNotifications").SelectMany(m => m["Notifications"]).FirstOrDefault(n => (string)n["type"] == GameServer.ReferralNotification);
            // The VK friends screen's cells on show (a row's unused cells are faded out).
            Func<List<Component>> vkFriends = () => Current("FriendsActivity") == null ? new List<Component>() : Current("FriendsActivity").GetComponentsInChildren(Game.GetType("Assets.Scripts.GameTableUI.Views.Views.Shared.VKFriendsList.FriendsListVKItem"))
                .Where(item => ((CanvasGroup)Get(item, "_canvasGroup")).alpha > 0f).ToList();
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => (me = Me(state, r)) != null && BackToLobby(), r =>
                {
                    myChips = me.Chips;
                    mentorClient = new RemotePlayer(mentor, state);
                    return "others: Mentor comes online";
                }),
                new Step("Mentor signed in", r => mentor.IsOnline, r => Hands.TapChild(Header, "ReferalButton") ? "user: presses the header's referral button" : null),
                new Step("the referral dialog shown", r => IsShown(Hands.Find(ReferralView)), r =>
                {
                    var view = Hands.Find(ReferralView);
                    shown = "referral dialog shows code " + ((UnityEngine.UI.Text)view.GetType().GetField("_code", Members).GetValue(view)).text;
                    return Hands.TapButton(ReferralView, "_enterCodeFromMessageButton", "EnterCodeFromMessage") ? "user: presses \"enter the code from a message\"" : null;
                }),
                new Step("the code dialog shown", r => IsShown(Hands.Find(CodeDialog)) && Button(Hands.Find(CodeDialog), "_sendCodeButton") != null,
                    r => SendCode(CodeDialog, me.ReferralCode)),
                new Step("the player's own code answered", r => Button(Hands.Find(CodeDialog), "_sendCodeButton") != null, r =>
                {
                    refused = $"own code refused: referrer {me.ReferralMaster ?? "none"}, chips {me.Chips}";
                    return SendCode(CodeDialog, mentor.ReferralCode);
                }),
                new Step("the code taken, its notice's reward dialog shown and Mentor's notice heard",
                    r => me.ReferralMaster != null && IsShown(Hands.Find(RewardView)) && Hands.WireChild(RewardView, "TakeButton", "OnTakeClicked") && mentorNotice() != null, r =>
                {
                    taken = $"code taken: referrer {state.Accounts[me.ReferralMaster].Name}, friends {me.Friends.Contains(mentor.Id)}, player chips {myChips} -> {me.Chips} (client {EconomyJobs.Stored("Chips")}), Mentor's {mentorChips} -> {mentor.Chips}";
                    var heard = mentorNotice()["data"];
                    notice = $"reward dialog {Current("ReferralRewardDialog")?.MapName} showed \"{Text(Hands.Find(RewardView), "_message")}\" {Text(Hands.Find(RewardView), "_reward")}; " +
                             $"Mentor heard {heard["info"]} (slaves {heard["slaves"]}, chips {heard["reward"]?["chips"]})";
                    return Hands.TapChild(RewardView, "TakeButton") ? "user: presses the reward dialog's take button" : null;
                }),
                new Step("the reward taken", r => Current("ReferralRewardDialog") == null && (long)EconomyJobs.Stored("Chips") == me.Chips && me.Notifications.Count == 0, r =>
                {
                    var master = ((Assets.Scripts.PlayerData.ReferalData)EconomyJobs.Stored("Referal")).Master;
                    notice += $"; reward taken: client chips {EconomyJobs.Stored("Chips")}, client's referrer {state.Accounts[master].Name}, notices left on the server {me.Notifications.Count}";
                    // As the friends list's add-friend button opens it.
                    var show = Game.GetType("Assets.Scripts.UI.Views.Shared.ShowViewHandler").GetMethod("ShowContentDialog").MakeGenericMethod(Game.GetType(InviteDialog));
                    show.Invoke(null, new object[] { "InviteFriendsDialog", "SOCIAL_INVITE_FRIEND_DIALOG_TITLE", null, true, null, false });
                    return "user: opens the invite-friends dialog";
                }),
                new Step("the invite-friends dialog shown", r => IsShown(Hands.Find(InviteDialog)) && Button(Hands.Find(InviteDialog), "_shareButton") != null,
                    r => Tap(Hands.Find(InviteDialog), "_shareButton") ? "user: presses share" : null),
                new Step("the share sheet shown", r => NPBinding.Sharing.Shown.Count == 1, r =>
                {
                    shared = "shared: \"" + NPBinding.Sharing.Shown[0].Text + "\"";
                    NavigationController.Instance.Hide("InviteFriendsDialog");
                    return Hands.TapChild(Header, "VkLoginButton") ? "user: presses the header's VK button" : null;
                }),
                new Step("the VK settings shown", r => IsShown(Hands.Find(VkSettings)) && inviteButton(),
                    r => Hands.TapChild(VkSettings, "InviteButton") ? "user: presses the VK settings' invite button, not signed in to VK" : null),
                new Step("the VK friends error shown", r => Current("VkFriendsErrorDialog")?.GetComponentInChildren(Game.GetType(MessageView)) != null, r =>
                {
                    var content = Current("VkFriendsErrorDialog").GetComponentInChildren(Game.GetType(MessageView));
                    error = $"invite while signed out showed VkFriendsErrorDialog \"{Text(content, "_text")}\"";
                    ProfileJobs.CloseDialog(content);
                    return "user: closes the error dialog";
                }),
                new Step("the VK settings on top again", r => Current("VkSettingsActivity") != null, r =>
                {
                    Hands.Find(VkSettings).GetType().GetMethod("OnVKLoginLogoutButtonClicked").Invoke(Hands.Find(VkSettings), null);
                    return "user: presses the VK settings' sign-in button";
                }),
                new Step("signed in to VK, the game's group not joined", r => vk().IsAuthenticated && field("_gameGroupText") == "VK_GROUP_JOIN_GAME", r =>
                {
                    group = $"VK user {vk().LocalUser.userName} signed in, the game's group showed {field("_gameGroupText")}";
                    Hands.Find(VkSettings).GetType().GetMethod("OnGameGroupButtonClicked").Invoke(Hands.Find(VkSettings), null);
                    return "user: presses the game's group button";
                }),
                new Step("the game's group joined", r => field("_gameGroupText") == "VK_GROUP_GAME" && vk().LocalUser.friends.Length > 0 && inviteButton(), r =>
                {
                    group += $", then {field("_gameGroupText")} (joined {string.Join(", ", Assets.VkApiForMobile.Scripts.VkApi.JoinedGroups)})";
                    return Hands.TapChild(VkSettings, "InviteButton") ? "user: presses the VK settings' invite button" : null;
                }),
                new Step("the VK friends screen lists the friends", r => vkFriends().Count == vk().LocalUser.friends.Length && Button(vkFriends()[0], "_button") != null, r =>
                {
                    listed = "VK friends screen listed " + string.Join(", ", vkFriends().Select(item => Text(item, "_nameLabel")));
                    return Tap(vkFriends()[0], "_button") ? "user: presses the invite button of VK friend " + Text(vkFriends()[0], "_nameLabel") : null;
                }),
                new Step("the server told of the invitation", r => me.InvitedProviderIds.Count == 1, r =>
                {
                    report($"job referral done: {shown}; {refused}; {taken}; {notice}; {shared}; {error}; {group}; {listed}; VK invitations sent to {string.Join(", ", Assets.VkApiForMobile.Scripts.VkApi.InvitedUsers)}, " +
                           $"server holds invited {string.Join(", ", me.InvitedProviderIds.Select(p => p.Item1 + ":" + p.Item2))}");
                    mentorClient.Dispose();
                    return null;
                }),
            };
        }

        /// <summary>
        /// Job 15. The device's push token (the Firebase stand-in's) reaches the server (UpdateFCMToken). A friend (Pal, a
        /// simulated player) asks the player to be friends, writes to him and invites him to his table; each time the
        /// server pushes to the player's token and the player taps the push (the push service's part: Deliver): the friend
        /// invite opens the social screen on its requests tab, the chat message the chat with Pal, the table invite joins
        /// Pal's table and tells him "ok". Then the game goes to the background: the local notifications registered (none
        /// here: the free-chips ad registers its reminder) are scheduled with the system (NotificationServices), and
        /// cancelled when it comes back.
        /// </summary>
        private static List<Step> Push(GameServerState state, Action<string> report)
        {
            var pal = state.CreateAccount("Pal");
            var room = new ServerRoom("room-of-" + pal.Id) { PlayersExpected = 3, CardsCount = 36, GameKind = "Transfer", Bet = state.LeagueBets[0] };
            room.Seats.Add(new ServerSeat { PlayerId = pal.Id, Name = pal.Name, Account = pal });
            pal.Room = room;
            state.Rooms.Add(room);
            var pushes = new Queue<Dictionary<string, string>>();
            var sent = new List<string>();
            GameServer.PushSent += (token, data) => { lock (pushes) if (token == Firebase.Messaging.FirebaseMessaging.Token) pushes.Enqueue(data); };
            Func<string, bool> pushed = type => { lock (pushes) return pushes.Count > 0 && pushes.Peek()["type"] == type; };
            Func<string> tap = () =>
            {
                Dictionary<string, string> data;
                lock (pushes) data = pushes.Dequeue();
                sent.Add(data["type"]);
                Firebase.Messaging.FirebaseMessaging.Deliver(data, true);
                return "user: taps the " + data["type"] + " push";
            };
            Func<UIView> social = () => NavigationController.Instance.CurrentView?.MapName == "SocialActivity" ? NavigationController.Instance.CurrentView : null;
            RemotePlayer palClient = null;
            ServerAccount me = null;
            string token = null, invite = null, chat = null;
            return new List<Step>
            {
                new Step("the push token sent", r => (me = Me(state, r)) != null && me.FcmToken == Firebase.Messaging.FirebaseMessaging.Token && SocialModel.Instance.WasDataValidationCompleted && BackToLobby(), r =>
                {
                    token = "server holds the device's push token " + me.FcmToken;
                    palClient = new RemotePlayer(pal, state);
                    return "others: Pal comes online";
                }),
                new Step("Pal signed in", r => pal.IsOnline, r => { palClient.Send("SendInvite", new JObject { { "To", me.Id } }); return "others: Pal asks the player to be friends"; }),
                new Step("the friend invite pushed", r => pushed("invite"), r => tap()),
                new Step("the social screen on its requests tab", r => social() != null && Tab(social()) == "Notifications", r =>
                {
                    invite = "friend invite opened " + social().MapName + " on tab " + Tab(social());
                    NavigationController.Instance.Hide("SocialActivity");
                    return "user: closes the social screen";
                }),
                new Step("Pal's friend request shown", r => Shown("EvtInvite", pal) != null && social() == null, r => { Shown("EvtInvite", pal).OnAcceptInviteToFriend(); return "user: accepts Pal's request on the notice"; }),
                new Step("the client knows Pal", r => SocialModel.Instance.GetFriendDataById(pal.Id) != null, r =>
                {
                    palClient.Send("SendMessage", new JObject { { "FriendId", me.Id }, { "Message", new JObject { { "text", "come play" } }.ToString(Formatting.None) } });
                    return "others: Pal writes to the player";
                }),
                new Step("the chat message pushed", r => pushed("chatMessage"), r => tap()),
                new Step("the chat with Pal open", r => social() != null && Interlocutor(social()) == pal.Id, r =>
                {
                    chat = $"chat message opened {social().MapName} with the chat of {SocialModel.Instance.GetFriendDataById(Interlocutor(social())).Name}";
                    NavigationController.Instance.Hide("SocialActivity");
                    palClient.Send("RoomInvite", new JObject { { "PlayerId", me.Id } });
                    return "others: Pal invites the player to his table";
                }),
                new Step("the table invite pushed", r => pushed("roomInvite"), r => tap()),
                new Step("the player seated at Pal's table", r => room.Seat(me.Id) != null && palClient.Received("RoomInviteResult").Count == 1, r =>
                {
                    var manager = Services.LocalNotifications.LocalNotificationsManager.Instance;
                    var registered = ((System.Collections.IList)manager.GetType().GetField("_notifications", Members).GetValue(manager)).Count;
                    Focus(false);
                    var scheduled = Scheduled();
                    Focus(true);
                    report($"job push done: {token}; pushes tapped {string.Join(", ", sent)}; {invite}; {chat}; " +
                           $"table invite seated the player at {room.Id} ({room.Seats.Count} players), Pal heard {palClient.Received("RoomInviteResult")[0]["result"]}; " +
                           $"in the background {scheduled.Count} of {registered} registered local notifications scheduled ({string.Join(", ", scheduled)}), back in the game {Scheduled().Count}");
                    palClient.Dispose();
                    return null;
                }),
            };
        }

        /// <summary>In the referral code dialog: types the code, keeps "add to friends" on and presses send.</summary>
        private static string SendCode(string dialogType, string code)
        {
            var dialog = Hands.Find(dialogType);
            ((UnityEngine.UI.InputField)dialog.GetType().GetField("_inputField", Members).GetValue(dialog)).text = code;
            var addFriend = (UnityEngine.UI.Toggle)dialog.GetType().GetField("_addFriendToggleYes", Members).GetValue(dialog);
            if (!addFriend.isOn) User.Tap(addFriend.gameObject);
            return Tap(dialog, "_sendCodeButton") ? $"user: types the code {code}, keeps \"add to friends\" {addFriend.isOn} and sends it" : null;
        }

        /// <summary>The social screen's current tab.</summary>
        internal static string Tab(Component social)
        {
            var tabs = social.GetType().GetField("_tabsController", Members).GetValue(social);
            return tabs.GetType().GetProperty("CurrentTab").GetValue(tabs).ToString();
        }

        /// <summary>The player whose chat the social screen opened last.</summary>
        private static string Interlocutor(Component social)
        {
            return (social.GetType().GetField("_lastInterlocutor", Members).GetValue(social) as SocialPlayerInfo)?.PlayerId;
        }

        /// <summary>The game goes to the background (false) or comes back (true), as the system tells it.</summary>
        private static void Focus(bool focus)
        {
            typeof(Application).GetMethod("SetFocus", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { focus });
        }

        /// <summary>The system notifications scheduled (their titles), as the notification service holds them.</summary>
        private static List<string> Scheduled()
        {
            var services = Game.GetType("Services.LocalNotifications.Android.NotificationServices");
            var list = (System.Collections.IList)services.GetField("_scheduled", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return list.Cast<object>().Select(n => (string)n.GetType().GetField("Title").GetValue(n)).ToList();
        }
    }

    /// <summary>
    /// Another player's client, simulated: it signs in to the server stand-in over its own connection (PacketProtocol
    /// framing, as the game's client), sends requests as his client would and keeps the messages he receives.
    /// </summary>
    sealed class RemotePlayer : IDisposable
    {
        private readonly TcpClient _client = new TcpClient();
        private readonly Zentenex.Architecture.BaseClasses.PacketProtocol _protocol = new Zentenex.Architecture.BaseClasses.PacketProtocol(0);
        private readonly List<JObject> _received = new List<JObject>();

        public RemotePlayer(ServerAccount account, GameServerState state)
        {
            _client.Connect(GameServer.Address, GameServer.Port);
            _protocol.MessageArrived = bytes =>
            {
                var text = Encoding.UTF8.GetString(bytes);
                if (text == "ping") SendText("pong");
                else lock (_received) _received.Add(JObject.Parse(text));
            };
            new Thread(Receive) { IsBackground = true, Name = "RemotePlayer " + account.Name }.Start();
            Send("Authorization", new JObject { { "Access", state.IssueAccess(account) } });
        }

        public void Send(string messageType, JObject text)
        {
            SendText(new JObject { { "MessageType", messageType }, { "MessageText", text } }.ToString(Formatting.None));
        }

        /// <summary>The bodies of the messages of this type received so far.</summary>
        public List<JObject> Received(string messageType)
        {
            lock (_received) return _received.Where(m => (string)m["MessageType"] == messageType).Select(m => (JObject)m["MessageText"]).ToList();
        }

        public void Dispose() { _client.Close(); }

        private void SendText(string text)
        {
            var data = Zentenex.Architecture.BaseClasses.PacketProtocol.WrapMessage(Encoding.UTF8.GetBytes(text));
            lock (_client) _client.GetStream().Write(data, 0, data.Length);
        }

        private void Receive()
        {
            var buffer = new byte[65536];
            try
            {
                var stream = _client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    _protocol.DataReceived(buffer.Take(read).ToArray());
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
