using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer.Social;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;

namespace Host
{
    public static partial class SocialJobs
    {
        private const string ChatsRow = "Assets.Scripts.UI.Views.Shared.SocialActivity.ChatsTab.ChatsListItem";
        private const string FailDialog = "Assets.Scripts.UI.Views.Shared.SocialActivity.Messages.MessageSendFailDialog";

        /// <summary>
        /// Job 12. The player has a friend (Pal, a simulated player: friends in the server's state), who writes to him. The
        /// lobby's social button opens the social screen; its chats tab lists Pal's chat, whose row opens the chat: its
        /// history shows and Pal's message is marked read. Send with an empty input sends nothing; two typed messages are
        /// sent and shown. Pal's answer shows in the list and is marked read. The message rows offer no edit or delete
        /// control, so Pal's client edits his answer and deletes his first message (EditMessage, DeleteMessage, which the
        /// client learns of only from the history); the chat's back button leads to the chats tab, and the chat opened
        /// again loads its history with the changes. Then Pal is no longer the player's friend (in the server's state, not
        /// told to the client): a message to him is refused (the text stays in the input); the error button of the
        /// player's last message row shows MessageSendFailDialog, whose delete button closes it.
        /// </summary>
        private static List<Step> Chat(GameServerState state, Action<string> report)
        {
            var pal = state.CreateAccount("Pal");
            RemotePlayer palClient = null;
            ServerAccount me = null;
            ServerChat chat = null;
            Component social = null, block = null;
            string listed = null, opened = null, empty = null, sent = null, answered = null, changed = null, reopened = null, refused = null, failed = null;
            Func<ServerChatMessage> answer = () => chat.Messages.LastOrDefault(m => m.From == pal.Id);
            Func<AdvancedInputFieldPlugin.AdvancedInputField> input = () => (AdvancedInputFieldPlugin.AdvancedInputField)Get(block, "_inputField");
            Func<string, Func<BootResult, string>> type = text => r =>
            {
                input().Text = text;
                return Tap(block, "_sendButton") ? $"user: types \"{text}\" and taps send" : null;
            };
            Func<string, string> message = text => new JObject { { "text", text } }.ToString(Formatting.None);
            return new List<Step>
            {
                new Step("the lobby's entry dialogs closed", r => (me = Me(state, r)) != null && SocialModel.Instance.WasDataValidationCompleted && BackToLobby(), r =>
                {
                    palClient = new RemotePlayer(pal, state);
                    return "others: Pal comes online";
                }),
                new Step("Pal signed in", r => pal.IsOnline, r =>
                {
                    me.Friends.Add(pal.Id);
                    pal.Friends.Add(me.Id);
                    palClient.Send("SendMessage", new JObject { { "FriendId", me.Id }, { "Message", message("hello") } });
                    return "others: Pal, the player's friend (in the server's state), writes \"hello\"";
                }),
                // The lobby's social button: its prefab's call shows the social screen.
                new Step("Pal's message reached the client", r => SocialModel.Instance.GetChatInfoByPlayerId(pal.Id)?.LastMessage != null
                    && SocialButton(), r =>
                {
                    chat = state.Chats.Values.Single(c => c.Users.Contains(me.Id));
                    // The friendship set in the server's state: the client learns of it by the account's mutation id.
                    me.Mid++;
                    return TapSocialButton();
                }),
                new Step("the social screen's tabs ready", r => (social = Social()) != null && Button(Get(social, "_tabsController"), "_chatsButton") != null,
                    r => Tap(Get(social, "_tabsController"), "_chatsButton") ? "user: taps the chats tab" : null),
                new Step("Pal's chat listed", r => Row(pal) != null && Button(Row(pal), "_openButton") != null, r =>
                {
                    listed = $"chats tab listed {Text(Row(pal), "_avatar._nameLabel")}: \"{Text(Row(pal), "_lastMessageLabel")}\" ({Text(Row(pal), "_unreadCountLabel")} unread)";
                    return Tap(Row(pal), "_openButton") ? "user: taps Pal's chat" : null;
                }),
                new Step("the chat with Pal open, his message read", r => (block = Get(Get(social, "_tabsController"), "_chatBlock")) != null && Open(block) && Rows(block).Count == 1 && chat.Messages[0].IsRead, r =>
                {
                    opened = $"chat with {Text(block, "_avatar._nameLabel")} showed [{string.Join(" | ", Rows(block))}], server marked read {chat.Messages[0].IsRead}";
                    return type("  ")(r);
                }),
                new Step("nothing sent", r => chat.Messages.Count == 1 && Button(block, "_sendButton") != null, r =>
                {
                    empty = $"an empty message sent nothing (server {chat.Messages.Count} message, input \"{input().Text}\")";
                    return type("hi Pal")(r);
                }),
                new Step("the message sent and shown", r => chat.Messages.Count == 2 && Rows(block).Count == 2 && Button(block, "_sendButton") != null, type("see you")),
                new Step("the second message sent and shown", r => chat.Messages.Count == 3 && Rows(block).Count == 3 && Button(block, "_sendButton") != null, r =>
                {
                    sent = $"sent [{string.Join(" | ", Rows(block).Skip(1))}]";
                    palClient.Send("SendMessage", new JObject { { "FriendId", me.Id }, { "Message", message("let's play") } });
                    return "others: Pal answers \"let's play\"";
                }),
                new Step("Pal's answer shown and read", r => Rows(block).Count == 4 && answer() != chat.Messages[0] && answer().IsRead, r =>
                {
                    answered = $"Pal's answer shown [{Rows(block).Last()}], server marked read {answer().IsRead}, Pal heard read {palClient.Received("EvtMarkReadMessage").Count > 0}";
                    palClient.Send("EditMessage", new JObject { { "ChatId", chat.Id }, { "MessageId", answer().Id }, { "Message", message("let's play now") } });
                    palClient.Send("DeleteMessage", new JObject { { "ChatId", chat.Id }, { "MessageId", chat.Messages[0].Id } });
                    return "others: Pal edits his answer to \"let's play now\" and deletes \"hello\"";
                }),
                new Step("the server holds Pal's changes", r => chat.Messages.Count == 3 && answer().Text == "let's play now", r =>
                {
                    changed = $"the open chat still showed [{string.Join(" | ", Rows(block))}]";
                    return Tap(block, "_backButton") ? "user: taps the chat's back button" : null;
                }),
                new Step("the chats tab shown again", r => Tab(social) == "Chats" && !Open(block) && Row(pal) != null && Button(Row(pal), "_openButton") != null,
                    r => Tap(Row(pal), "_openButton") ? "user: taps Pal's chat again" : null),
                new Step("the chat's history loaded again", r => Open(block) && Rows(block).Count == 3 && Rows(block).Last().EndsWith("let's play now") && Button(block, "_sendButton") != null, r =>
                {
                    reopened = $"reopened it showed [{string.Join(" | ", Rows(block))}]; " +
                               $"server chat {chat.Id}: [{string.Join(" | ", chat.Messages.Select(m => (m.From == me.Id ? "player" : state.Accounts[m.From].Name) + ": " + m.Text + (m.IsRead ? " (read)" : "")))}]";
                    // Undone in the server's state as it was made: the client is not told.
                    me.Friends.Remove(pal.Id);
                    pal.Friends.Remove(me.Id);
                    report("others: Pal is no longer the player's friend (in the server's state)");
                    return type("are you there")(r);
                }),
                new Step("the message refused", r => input().interactable && chat.Messages.Count == 3, r =>
                {
                    Func<string, bool> mark = name => ((GameObject)SentBubbles(block).Last().GetType().GetField(name, Members).GetValue(SentBubbles(block).Last())).activeSelf;
                    refused = $"to a former friend: server {chat.Messages.Count} messages, the chat showed [{string.Join(" | ", Rows(block))}] (last marked sent {mark("_sentObj")}, failed {mark("_failObj")}), " +
                              $"input kept \"{input().Text}\"";
                    return Tap(SentBubbles(block).Last(), "_errorButton") ? "user: taps the error button of his last message" : null;
                }),
                new Step("the send failure's dialog shown", r => (Screens.Current() ?? "").StartsWith("MessageSendFailDialog") && IsShown(Hands.Find(FailDialog))
                    && Button(Hands.Find(FailDialog), "_deleteButton") != null, r =>
                {
                    var dialog = Hands.Find(FailDialog);
                    failed = $"MessageSendFailDialog showed \"{Text(dialog.GetComponentInParent<Assets.Scripts.UI.Dialogs.ContentDialog>(), "_title")}\" with its content ({dialog.GetType().Name}, send again and delete)";
                    return Tap(dialog, "_deleteButton") ? "user: taps its delete button" : null;
                }),
                new Step("the dialog closed", r => (Screens.Current() ?? "").StartsWith("SocialActivity"), r =>
                {
                    report($"job chat done: {listed}; {opened}; {empty}; {sent}; {answered}; {changed}; {reopened}; {refused}; {failed}, the delete closed it");
                    palClient.Dispose();
                    return null;
                }),
            };
        }

        /// <summary>The social screen, while it is on top.</summary>
        internal static Component Social()
        {
            return Current("SocialActivity");
        }

        private static bool Open(Component view)
        {
            return view is Assets.Scripts.UI.Views.Shared.SocialActivity.HideableView hideable && hideable.IsShown;
        }

        /// <summary>The component in the field (declared by the owner's class or a base class).</summary>
        private static Component Get(Component owner, string field)
        {
            for (var type = owner?.GetType(); type != null; type = type.BaseType)
                if (type.GetField(field, Members | BindingFlags.DeclaredOnly) is FieldInfo info)
                    return info.GetValue(owner) as Component;
            return null;
        }

        private static string Text(Component owner, string path)
        {
            foreach (var name in path.Split('.'))
                owner = Get(owner, name);
            return (owner as TMPro.TMP_Text)?.text ?? (owner as UnityEngine.UI.Text)?.text;
        }

        /// <summary>The chats tab's row of the player's chat, while it is on screen.</summary>
        private static Component Row(ServerAccount player)
        {
            return UnityEngine.Object.FindObjectsOfType(Game.GetType(ChatsRow)).Cast<Component>()
                .FirstOrDefault(row => row.gameObject.activeInHierarchy && (row.GetType().GetField("_playerInfo", Members).GetValue(row) as SocialPlayerInfo)?.PlayerId == player.Id);
        }

        /// <summary>The open chat's message rows in its list's content (not its pool), in order: "me: text" for a sent bubble, "Pal: text" for a received one.</summary>
        private static List<string> Rows(Component block)
        {
            return MessageRows(block).Select(row => Get(row, "_messageSent").gameObject.activeSelf ? "me: " + Text(row, "_messageSent._messageLabel") : "Pal: " + Text(row, "_messageReceived._messageLabel"))
                .ToList();
        }

        /// <summary>The sent bubbles (MessageSent) of the open chat's rows, in order.</summary>
        private static List<Component> SentBubbles(Component block)
        {
            return MessageRows(block).Select(row => Get(row, "_messageSent")).Where(bubble => bubble.gameObject.activeSelf).ToList();
        }

        private static IEnumerable<Zentenex.Modules.InfiniteScroll.ViewHolder> MessageRows(Component block)
        {
            var content = ((Zentenex.Modules.InfiniteScroll.InfiniteScrollRect)Get(Get(block, "_messagesList"), "_scroll")).Content.RectTransform;
            return content.GetComponentsInChildren<Zentenex.Modules.InfiniteScroll.ViewHolder>().Where(row => row.transform.parent == content).OrderBy(row => row.Position);
        }
    }
}
