/*
 * Builds the friends job as an ordered list of steps, each pairing a name and a condition checked
 * against the run with an action that returns what the user or the server did, or null. Locals
 * captured by the lambdas carry state across steps: the player's account is set by the first
 * condition, and the two simulated clients are created in the first action and disposed in the
 * last, so the steps only make sense in list order. The lookup delegates search the scene on every
 * call, so they follow screens as they open, close and are built again. Each step's findings go
 * into a string local, and the last step joins them all into one "job friends done" report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer.Social;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI.ProfileView.Holders;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;
using static Host.SocialJobs;

namespace Host
{
    /// <summary>
    /// Job 11 (`--job friends`), one of the social jobs (<see cref="SocialJobs"/>): the social screen's friends and requests
    /// tabs, the find-friend and remove-friend dialogs and another player's social panel on his profile.
    /// </summary>
    static class FriendsJobs
    {
        /// <summary>
        /// Includes non-public instance members, which the friendsList lookup needs to read the
        /// social screen's private _friendsList field.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Namespace prefix of the social screen's tab types; the dialog names below, the row types
        /// in Rows and FriendRows, and the badge type in Badge are all built by appending to it.
        /// </summary>
        private const string Tabs = "Assets.Scripts.UI.Views.Shared.SocialActivity.";
        private const string FindDialog = Tabs + "FriendsTab.FindFriendDialog";
        private const string RemoveDialog = Tabs + "FriendsTab.RemoveFriendDialog";
        /// <summary>
        /// Full type names, resolved by name at run time through reflection or Hands.Find instead
        /// of being referenced as types.
        /// </summary>
        private const string OpponentHolder = "Assets.Scripts.UI.Views.Lobby.Profile.Holders.OponentProfileUserHolder";
        private const string ReportView = "Assets.Scripts.UI.Views.BadNickNameTiket.BadNicknameTiketView";
        private const string VkBlock = "Assets.Scripts.GameTableUI.Views.Views.Shared.SocialActivityScripts.FriendsTab.FriendsListVKHolder";
        private const string VkScreen = "Assets.Scripts.UI.Views.Shared.EventSystem.FriendsListVKActivity";
        private const string BindResult = "Assets.Scripts.Authentication.AccountBindResultDialog";

        /// <summary>
        /// Job 11. The player has two friends (Pal, Mate). The lobby's social button opens the social screen, whose friends
        /// tab lists them. Its find-friend button opens FindFriendDialog: a code nobody has shows "no results", another
        /// player's (Found's) referral code shows him; his card opens his profile, whose social panel (ReportPlayerViewHolder)
        /// sends him a request and reports his nickname. Two players (simulated clients) ask to be friends: the requests
        /// tab's badge (InvitesCount) counts them, the tab lists them, one is accepted and one declined on his row, and the
        /// badge hides. Mate's profile removes him through RemoveFriendDialog,
        /// and the friends tab lists the player's friends again. (No screen offers the blacklist.) Its last row, the VK block,
        /// shows its sign-in label; its button binds VK to the account (AccountBindResultDialog, whose OK, with the sign-in
        /// offer under it, leaves only the table list); the social screen, opened again, repaints the tab once the player
        /// switches tabs: the block shows his VK friends (DURAK_VK_FRIENDS) and "watch all", and its button opens
        /// FriendsListVKActivity listing them, whose close button returns to the social screen.
        /// </summary>
        internal static List<Step> Friends(GameServerState state, Action<string> report)
        {
            VkFriendsByDefault();
            // Five server accounts, each with its own role: Pal and Mate become friends, Found is
            // searched for by his referral code, and Asker and Other send friend requests.
            var pal = state.CreateAccount("Pal");
            var mate = state.CreateAccount("Mate");
            var found = state.CreateAccount("Found");
            var asker = state.CreateAccount("Asker");
            var other = state.CreateAccount("Other");
            // These stay null until the first step's action creates them; every later step that
            // sends through them or disposes them relies on that step having run.
            RemotePlayer askerClient = null, otherClient = null;
            // Assigned inside the first step's condition on each check, so it is non-null once
            // that step passes, and later conditions read its server-side lists.
            ServerAccount me = null;
            // Counts the checks made while the bind result dialog is on top; OK is pressed only
            // after more than 60 of them.
            int resultShownFor = 0;
            // Findings recorded by the steps; each is set once and some are extended later with
            // +=, and the final report prints them in this order.
            string listed = null, nobody = null, request = null, reported = null, badge = null, requests = null, answered = null, removed = null, then = null, vk = null;
            Func<Component> social = Social;
            // Calls social() twice, so both calls must find the screen; the condition that first
            // uses it checks social() != null before it.
            Func<Component> friendsList = () => (Component)social().GetType().GetField("_friendsList", Members).GetValue(social());
            Func<Component> tabs = () => Hands.Field(social(), "_tabsController") as Component;
            // Null while the find-friend dialog is missing or hidden, so conditions testing find()
            // != null wait until it is shown.
            Func<Component> find = () => IsShown(Hands.Find(FindDialog)) ? Hands.Find(FindDialog) : null;
            // Reads a named field of the dialog's _resultBlock; it needs find() to be non-null, so
            // conditions use it only after a short-circuiting test on the dialog's search button.
            Func<string, object> result = name => Hands.Field(Hands.Field(find(), "_resultBlock"), name);
            // The friends tab's VK block (its last row), and the VK friend cells on show in it or in the VK friends screen.
            Func<Component> vkBlock = () => UnityEngine.Object.FindObjectsOfType(typeof(SocialModel).Assembly.GetType(VkBlock)).Cast<Component>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
            // Accepts either cell class name, so the same filter serves the friends tab's VK block
            // and the VK friends screen. A null view gives an empty list, so Count is 0 and
            // nothing throws. Cells whose _canvasGroup alpha is 0 are left out.
            Func<Component, List<Component>> vkCells = view => view == null ? new List<Component>() : view.GetComponentsInChildren<Component>()
                .Where(c => (c.GetType().Name == "FriendsListItemVK" || c.GetType().Name == "FriendsListVKItem") && c.gameObject.activeInHierarchy && ((CanvasGroup)Hands.Field(c, "_canvasGroup")).alpha > 0f).ToList();
            // Combines the block's button label with whether its _notAuthObj is active, so the
            // report shows both the text and the signed-out mark.
            Func<string> vkLabel = () => $"\"{ProfileJobs.Text(vkBlock(), "_buttonLabel")}\", not signed in mark {((GameObject)Hands.Field(vkBlock(), "_notAuthObj")).activeSelf}";
            // The requests tab row whose card carries this account's id; it stays null until that
            // row is built and visible.
            Func<ServerAccount, Component> invite = a => Rows(Tabs + "InvitesTab.InvitesListItem", "_avatar").FirstOrDefault(r => Card(r, "_avatar").PlayerInfo.PlayerId == a.Id);
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => (me = Me(state, r)) != null && SocialModel.Instance.WasDataValidationCompleted && BackToLobby(), r =>
                {
                    // Friendship is written on both accounts, so each side's Friends list holds
                    // the other.
                    foreach (var friend in new[] { pal, mate })
                    {
                        me.Friends.Add(friend.Id);
                        friend.Friends.Add(me.Id);
                    }
                    // A change the server tells by the player's mutation id (the social data's validation compares it).
                    me.Mid++;
                    // Created only after the friendships are stored; the next step waits until
                    // both accounts report being online.
                    askerClient = new RemotePlayer(asker, state);
                    otherClient = new RemotePlayer(other, state);
                    return "server: Pal and Mate are the player's friends; others: Asker and Other come online";
                }),
                new Step("Asker and Other signed in", r => asker.IsOnline && other.IsOnline && SocialButton(), r => TapSocialButton()),
                new Step("the friends tab lists Pal and Mate", r => social() != null && Tab(social()) == "Friends" && Names(FriendRows()).Count == 2 && Button(friendsList(), "_findFriendButton") != null, r =>
                {
                    // Names sorts alphabetically, so the listing is "Mate, Pal" whatever order the
                    // rows are in.
                    listed = "friends tab showed " + string.Join(", ", Names(FriendRows()));
                    // A failed tap returns null instead of a user action.
                    return Tap(friendsList(), "_findFriendButton") ? "user: presses the friends tab's find-friend button" : null;
                }),
                new Step("the find-friend dialog shown", r => find() != null && Button(find(), "_insertIdButton") != null, r => Type(find(), "NOBODY1")),
                new Step("its search button on", r => Button(find(), "_searchButton") != null, r => Tap(find(), "_searchButton") ? "user: presses search" : null),
                new Step("the search answered", r => Button(find(), "_searchButton") != null && ((GameObject)result("_noResultsObj")).activeSelf, r =>
                {
                    // The condition already required the no-results object to be on; this records
                    // whether an avatar was shown as well.
                    nobody = "code NOBODY1 found " + (((GameObject)result("_avatarObj")).activeSelf ? "someone" : "no one (no results shown)");
                    // Type sets the input field's text directly and returns the action line, so
                    // this step's result is the typing of Found's code.
                    return Type(find(), found.ReferralCode);
                }),
                new Step("its search button on", r => Button(find(), "_searchButton") != null, r => Tap(find(), "_searchButton") ? "user: presses search" : null),
                new Step("Found shown", r => Button(find(), "_searchButton") != null && ((GameObject)result("_avatarObj")).activeSelf, r =>
                {
                    // The name comes from the avatar that the result block shows, not from the
                    // server account.
                    request = $"code {found.ReferralCode} found {((SocialFriendAvatar)result("_avatar")).PlayerInfo.Name}";
                    // Closes the dialog through its own handler, found by reflection, before the
                    // profile opens on top.
                    find().GetType().GetMethod("OnCloseButtonClicked").Invoke(find(), null);
                    Profile(found);
                    return "user: taps Found's card, which opens his profile (as a ladder row does)";
                }),
                new Step("Found's profile and its social panel shown", r => Panel(found) != null, r =>
                {
                    // The condition guarantees that Panel(found) is non-null here and that it
                    // shows Found.
                    Panel(found).OnAddToFriendsButtonClick();
                    return "user: presses \"add to friends\" on Found's profile";
                }),
                new Step("the request sent", r => found.InvitesIn.Contains(me.Id) && SocialModel.Instance.InvitesOut.Contains(found.Id), r =>
                {
                    // The condition checked Found's incoming list and the client's outgoing list;
                    // this adds whether the player's own server account also holds the request.
                    request += $", request sent: server holds it {me.InvitesOut.Contains(found.Id)}";
                    // The panel's OnClick is the report entry; the next step waits for the report
                    // view to show.
                    Panel(found).OnClick();
                    return "user: presses report on Found's profile";
                }),
                new Step("the report dialog shown", r => IsShown(Hands.Find(ReportView)), r =>
                {
                    // The view is found twice, once for its type and once as the instance to call
                    // on; both must resolve to the same shown view.
                    Hands.Find(ReportView).GetType().GetMethod("OnIncorrectNicknameButtonClicked").Invoke(Hands.Find(ReportView), null);
                    return "user: reports Found's nickname";
                }),
                new Step("the report taken", r => me.Reports.ContainsKey(found.Id), r =>
                {
                    // Reports are keyed by the reported player's id; Item1 is the name the server
                    // stored with the report.
                    reported = $"Found's nickname reported: server holds name {me.Reports[found.Id].Item1}";
                    ProfileJobs.CloseDialog(Hands.Find(ReportView));
                    return "user: closes the report dialog";
                }),
                new Step("the profile on top", r => Screens.Current().StartsWith("ProfileActivity"), r =>
                {
                    ((ProfileActivity)UnityEngine.Object.FindObjectOfType(typeof(ProfileActivity))).OnCloseButtonClicked();
                    // The requests are sent only after the profile closes; the next step waits
                    // until the client's SocialModel holds exactly two incoming requests.
                    askerClient.Send("SendInvite", new JObject { { "To", me.Id } });
                    otherClient.Send("SendInvite", new JObject { { "To", me.Id } });
                    return "user: closes the profile; others: Asker and Other ask the player to be friends";
                }),
                new Step("both requests reached the client", r => social() != null && SocialModel.Instance.InvitesIn.Count == 2 && Tab(social()) == "Friends", r =>
                {
                    // Read while the friends tab is still on, before the requests tab opens, so it
                    // shows the count of 2 unread requests.
                    badge = "requests badge " + Badge(social());
                    return Tap(tabs(), "_notificationsButton") ? "user: presses the requests tab" : null;
                }),
                new Step("the requests tab lists Asker and Other", r => Tab(social()) == "Notifications" && invite(asker) != null && invite(other) != null && Button(invite(asker), "_acceptButton") != null, r =>
                {
                    // Request rows keep their card in _avatar, unlike friend rows, so the field
                    // name is passed explicitly.
                    requests = "requests tab showed " + string.Join(", ", Names(Rows(Tabs + "InvitesTab.InvitesListItem", "_avatar"), "_avatar"));
                    return Tap(invite(asker), "_acceptButton") ? "user: accepts Asker's request on his row" : null;
                }),
                new Step("Asker accepted", r => me.Friends.Contains(asker.Id) && Button(invite(other), "_declineButton") != null, r =>
                {
                    // Records the row's accepted marker, read after the server already lists Asker
                    // as a friend.
                    answered = $"Asker accepted (row shows accepted {((GameObject)Hands.Field(invite(asker), "_inviteAcceptedObj")).activeSelf})";
                    return Tap(invite(other), "_declineButton") ? "user: declines Other's request on his row" : null;
                }),
                new Step("Other declined", r => !me.InvitesIn.Contains(other.Id) && ((GameObject)Hands.Field(invite(other), "_inviteDeclinedObj")).activeSelf, r =>
                {
                    // The condition already required the declined marker, so this records it as
                    // seen; the badge is read again after both answers.
                    answered += $", Other declined (row shows declined {((GameObject)Hands.Field(invite(other), "_inviteDeclinedObj")).activeSelf})";
                    badge += ", then " + Badge(social());
                    // Opens Mate's profile directly, the same way Found's was opened.
                    Profile(mate);
                    return "user: opens Mate's profile (as a ladder row does)";
                }),
                new Step("Mate's profile and its social panel shown", r => Panel(mate) != null, r =>
                {
                    Panel(mate).OnRemoveFromFriendsButtonClick();
                    return "user: presses \"remove from friends\" on Mate's profile";
                }),
                new Step("the remove-friend dialog shown", r => IsShown(Hands.Find(RemoveDialog)) && Button(Hands.Find(RemoveDialog), "_yesButton") != null, r =>
                {
                    // Captures the dialog's question text before yes is pressed.
                    removed = $"Mate removed through the dialog (\"{((UnityEngine.UI.Text)Hands.Field(Hands.Find(RemoveDialog), "_questionLabel")).text}\")";
                    return Tap(Hands.Find(RemoveDialog), "_yesButton") ? "user: presses yes" : null;
                }),
                new Step("Mate removed", r => !me.Friends.Contains(mate.Id) && SocialModel.Instance.GetFriendDataById(mate.Id) == null && Screens.Current().StartsWith("ProfileActivity"), r =>
                {
                    ((ProfileActivity)UnityEngine.Object.FindObjectOfType(typeof(ProfileActivity))).OnCloseButtonClicked();
                    return "user: closes the profile";
                }),
                new Step("the social screen back", r => social() != null && Button(tabs(), "_friendsButton") != null,
                    r => Tap(tabs(), "_friendsButton") ? "user: presses the friends tab" : null),
                new Step("the friends tab lists Pal and Asker, its VK block signed out", r => Tab(social()) == "Friends" && Names(FriendRows()).SequenceEqual(new[] { "Asker", "Pal" })
                    && Button(vkBlock(), "_button") != null, r =>
                {
                    // An account without a name is shown as "the player".
                    Func<ServerAccount, string> name = a => a.Name ?? "the player";
                    // Lists each account's friends by name, sorted; state.Accounts[id] throws
                    // KeyNotFoundException for an id missing from the server state.
                    Func<ServerAccount, string> friendsOf = a => $"{name(a)} [{string.Join(", ", a.Friends.Select(id => name(state.Accounts[id])).OrderBy(n => n))}]";
                    // For example, if only the friendships made here stand, the player's entry
                    // lists Asker and Pal, Mate's lists no one, and the tab shows "Asker, Pal",
                    // which the condition checked with SequenceEqual.
                    then = $"friends tab then showed {string.Join(", ", Names(FriendRows()))}; server friends: {string.Join(", ", new[] { me, pal, mate, found, asker, other }.Select(friendsOf))}";
                    // Recorded before the bind, so it shows the signed-out label and a count of 0
                    // cells if none are on show.
                    vk = $"VK block showed {vkLabel()}, {vkCells(vkBlock()).Count} friends";
                    return Tap(vkBlock(), "_button") ? "user: presses the VK block's button" : null;
                }),
                // The player reads the dialog a second before pressing OK.
                new Step("the bind's result shown", r => Current("AccountBindResultDialog") != null && ++resultShownFor > 60 && Button(Hands.Find(BindResult), "_okButton") != null, r =>
                {
                    // VkId is read from the player's server account after the bind.
                    vk += $"; its button bound VK (server VK id {me.VkId}): AccountBindResultDialog shown";
                    return Tap(Hands.Find(BindResult), "_okButton") ? "user: presses OK in AccountBindResultDialog" : null;
                }),
                // With the sign-in offer under it, the dialog's OK closes every screen but the table list.
                new Step("the lobby on top", r => Screens.Current() == "SelectTableActivity" && SocialButton(), r =>
                {
                    // Records which screen the OK left on top; the condition required it to be
                    // SelectTableActivity.
                    vk += $", its OK returned to {Screens.Current()}";
                    return TapSocialButton();
                }),
                // The tab, only hidden with the screen, is shown as it was; showing it again repaints it.
                new Step("the social screen back on its friends tab", r => social() != null && Tab(social()) == "Friends" && Button(tabs(), "_notificationsButton") != null, r =>
                {
                    // The label is read again to show that reopening alone did not repaint the
                    // block.
                    vk += $"; the social button reopened the friends tab, its VK block still \"{ProfileJobs.Text(vkBlock(), "_buttonLabel")}\"";
                    // Switching to the requests tab and back to friends is what makes the friends
                    // tab repaint with the VK friends.
                    return Tap(tabs(), "_notificationsButton") ? "user: presses the requests tab" : null;
                }),
                new Step("the requests tab shown", r => Tab(social()) == "Notifications" && Button(tabs(), "_friendsButton") != null,
                    r => Tap(tabs(), "_friendsButton") ? "user: presses the friends tab" : null),
                new Step("the VK block shows the VK friends", r => social() != null && Button(vkBlock(), "_button") != null && vkCells(vkBlock()).Count > 0
                    && ProfileJobs.Text(vkBlock(), "_buttonLabel") == "FRIENDS_VK_WATCH_ALL", r =>
                {
                    // The condition required the label FRIENDS_VK_WATCH_ALL and at least one cell;
                    // their name labels are listed here.
                    vk += $"; then, with the tabs switched, {vkLabel()}, friends " + string.Join(", ", vkCells(vkBlock()).Select(c => ProfileJobs.Text(c, "_nameLabel")));
                    return Tap(vkBlock(), "_button") ? "user: presses the VK block's button" : null;
                }),
                new Step("the VK friends screen lists them", r => Current("FriendsListVKActivity") != null && vkCells(Current("FriendsListVKActivity")).Count > 0
                    && Hands.WireChild(VkScreen, "CloseButton", "OnCloseButtonClicked"), r =>
                {
                    // Lists the names of the cells on show in the VK friends screen before it is
                    // closed.
                    vk += "; FriendsListVKActivity listed " + string.Join(", ", vkCells(Current("FriendsListVKActivity")).Select(c => ProfileJobs.Text(c, "_nameLabel")));
                    return Hands.TapChild(VkScreen, "CloseButton") ? "user: presses the VK friends screen's close button" : null;
                }),
                new Step("the social screen back", r => social() != null && Current("SocialActivity") != null, r =>
                {
                    // One line with every finding; a finding still null prints as empty between
                    // its semicolons.
                    report($"job friends done: {listed}; {nobody}; {request}; {reported}; {badge}; {requests}; {answered}; {removed}; {then}; {vk}, its close button returned to {Screens.Current()}");
                    // The clients are disposed only here, so a run that stops before this step
                    // leaves them open.
                    askerClient.Dispose();
                    otherClient.Dispose();
                    return null;
                }),
            };
        }


        /// <summary>The number the requests tab's badge (InvitesCount) shows, or "hidden" while its root is off.</summary>
        private static string Badge(Component social)
        {
            // Passes includeInactive as true, so the badge is found even while hidden; its _root
            // decides what is reported.
            var badge = social.GetComponentInChildren(typeof(SocialModel).Assembly.GetType(Tabs + "InvitesCount"), true);
            var root = (GameObject)Hands.Field(badge, "_root");
            // With the root active it returns the label's text, for example "2" while both
            // requests wait; otherwise "hidden".
            return root.activeSelf ? ((UnityEngine.UI.Text)Hands.Field(badge, "_invitesCountLabel")).text : "hidden";
        }

        /// <summary>Types into the find-friend dialog's field, as the keyboard leaves it.</summary>
        private static string Type(Component dialog, string code)
        {
            ((UnityEngine.UI.InputField)Hands.Field(dialog, "_inputField")).text = code;
            // Only the field's text is set; no keyboard or input events are raised.
            return $"user: types the code {code}";
        }

        private static SocialFriendAvatar Card(Component row, string field)
        {
            // A direct cast, so a field holding another type throws InvalidCastException; callers
            // read PlayerInfo from the result.
            return (SocialFriendAvatar)Hands.Field(row, field);
        }

        /// <summary>The list's rows (of the class named) on screen: active, not faded out, showing a player.</summary>
        private static List<Component> Rows(string typeName, string card)
        {
            // Rows without a CanvasGroup count as visible, because alpha then defaults to 1; rows
            // whose card has no PlayerInfo are dropped.
            return UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.Object).Assembly.GetType(typeName)).Cast<Component>()
                .Where(c => c.gameObject.activeInHierarchy && (c.GetComponentInChildren<CanvasGroup>()?.alpha ?? 1f) > 0f && Card(c, card).PlayerInfo != null).ToList();
        }

        private static List<Component> FriendRows()
        {
            // Also checks the row's own _canvasGroup field, so a friend row faded through that
            // group is left out even when the first CanvasGroup found is visible.
            return Rows(Tabs + "FriendsListItem", "_avatarInfo").Where(c => ((CanvasGroup)Hands.Field(c, "_canvasGroup")).alpha > 0f).ToList();
        }

        private static List<string> Names(List<Component> rows, string card = "_avatarInfo")
        {
            // Sorted by ordinal-insensitive default string order, so callers can compare the
            // result against a fixed alphabetical list.
            return rows.Select(r => ((TMPro.TMP_Text)Hands.Field(Card(r, card), "_nameLabel")).text).OrderBy(n => n).ToList();
        }

        /// <summary>Opens the player's profile, as a ladder row or a table seat opens another player's (SetOponent).</summary>
        private static void Profile(ServerAccount player)
        {
            // ShowUnique runs the callback on the view, which sets the shown player by id and name
            // through SetOponent.
            UINavigationHelper.ShowUnique<ProfileActivity>(null, v => ((ProfileActivity)v).SetOponent(player.Id, player.Name));
        }

        /// <summary>The social panel of the player's profile, once it shows him.</summary>
        private static ReportPlayerViewHolder Panel(ServerAccount player)
        {
            // The holder's name label is read only when a holder exists; otherwise name stays
            // null.
            var holder = Hands.Find(OpponentHolder);
            var name = holder == null ? null : ((TMPro.TMP_Text)Hands.Field(holder, "_userName")).text;
            // Returns null until the active holder shows this player's name, so steps wait instead
            // of acting on a profile that still shows someone else.
            return name == player.Name && holder.gameObject.activeInHierarchy ? (ReportPlayerViewHolder)Hands.Field(holder, "_reportPlayer") : null;
        }
    }
}
