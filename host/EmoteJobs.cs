using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.SystemMessages;
using gameLogic.eventArgs;
using Newtonsoft.Json.Linq;
using StandIns;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Job 9 (`--job emote`): table emotes and phrases. Every player holds the base collection's smile and phrase (the
    /// server stand-in's <see cref="GameServerState.BaseItems"/>). In the game against bots the player opens the game
    /// view's smiles dialog and taps the smile: the message reaches the local model. Back in the lobby he starts a quick
    /// game that another player (Mate, a simulated client: <see cref="RemotePlayer"/>) joins; once the game started he
    /// taps the smile, then a phrase from the phrases dialog: the server passes each to Mate's seat, and the player's own
    /// seat shows it. Prints "job emote done: ...".
    /// </summary>
    public static class EmoteJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const string Phrase = "text_hello";
        private static readonly Assembly Game = typeof(MultiplayerController).Assembly;
        private static readonly string SmileName = (Scenes.Smile + "@" + Scenes.SmileSkin).ToUpperInvariant();

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "emote")
                return false;
            var state = options.ServerState = options.ServerState ?? new GameServerState();
            state.BaseItems.Add(new ServerCollectionItem("smile_" + Scenes.Smile.ToLowerInvariant() + "_yel", "smile", 0));
            state.BaseItems.Add(new ServerCollectionItem(Phrase, "text", 0));
            options.Frames = Math.Max(options.Frames, 60 * 120);
            options.AfterLobby = SocialJobs.Steps(Emote(state, options.Report), "emote", options.Report, 1200);
            return true;
        }

        private static List<SocialJobs.Step> Emote(GameServerState state, Action<string> report)
        {
            var mate = state.CreateAccount("Mate");
            RemotePlayer mateClient = null;
            ServerAccount me = null;
            string offline = null, shownOffline = null, smileShown = null, phraseShown = null;
            return new List<SocialJobs.Step>
            {
                new SocialJobs.Step("the lobby", r => (me = r.PlayerId == null ? null : state.Accounts.GetValueOrDefault(r.PlayerId)) != null && Lobby() != null, r =>
                {
                    Lobby().GetType().GetMethod("BeginGameWithBots", Members, null, Type.EmptyTypes, null).Invoke(Lobby(), null);
                    GameLogicSelector.Model.AddCallback(model.CallbackType.MessageSended, e =>
                    {
                        var sent = (SendMessageEventArgs)e;
                        // The table also sends the hint that hides the player's message on each new action.
                        if (!sent.Message.Contains(HideMessageByPlayer.NAME))
                            offline = $"{sent.Player.Id} {(string)JObject.Parse(sent.Message)["MESSAGE"]}";
                    }, false);
                    mateClient = new RemotePlayer(mate, state);
                    return "user: starts a game against bots; others: Mate comes online";
                }),
                new SocialJobs.Step("the bots game's view", r => OnlineJobs.Shown("GameActivity") != null && GameLogicSelector.IsModelInitialized && OnlineJobs.Shown("EmojiDialog") == null, r => Press("OnEmojiSmilesButtonClick", "the table's smiles button")),
                new SocialJobs.Step("the smile in the smiles dialog", r => OnlineJobs.Shown("EmojiDialog") != null && Smile() != null, r =>
                {
                    User.Tap(Smile().gameObject);
                    shownOffline = Seat("_emojiMessageComponent");
                    return "user: taps the smile " + SmileName;
                }),
                new SocialJobs.Step("the local model told the message", r => offline != null, r => Press("OnCloseButtonClicked", "the back button, leaving the game against bots")),
                new SocialJobs.Step("the lobby again", r => SceneManager.GetActiveScene().name == "Lobby" && Lobby() != null && me.Room == null && OnlineJobs.Shown("SelectTableActivity") != null, r =>
                {
                    Lobby().GetType().GetMethod("BeginQuickGame", Type.EmptyTypes).Invoke(Lobby(), null);
                    return "user: presses quick game in the lobby";
                }),
                new SocialJobs.Step("the player's room", r => me.Room != null, r =>
                {
                    mateClient.Send("JoinRoom", new JObject { { "RoomId", me.Room.Id } });
                    mateClient.Send("ReadyToPlay", new JObject());
                    return "others: Mate joins the player's table and is ready";
                }),
                new SocialJobs.Step("the ready button", r => OnlineJobs.ReadyButton().button != null, r =>
                {
                    OnlineJobs.TapReady(new HashSet<Button>());
                    return "user: presses ready";
                }),
                new SocialJobs.Step("the online game started", r => MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.GameStarted && OnlineJobs.Shown("GameActivity") != null,
                    r => Press("OnEmojiSmilesButtonClick", "the table's smiles button")),
                new SocialJobs.Step("the smile in the smiles dialog", r => OnlineJobs.Shown("EmojiDialog") != null && Smile() != null, r =>
                {
                    User.Tap(Smile().gameObject);
                    smileShown = Seat("_emojiMessageComponent");
                    return "user: taps the smile " + SmileName;
                }),
                new SocialJobs.Step("Mate got the smile", r => Sent(mateClient, me).Contains(SmileName) && OnlineJobs.Shown("EmojiDialog") == null, r => Press("OnTextSmilesButtonClick", "the table's phrases button")),
                new SocialJobs.Step("the phrase in the phrases dialog", r => OnlineJobs.Shown("TextSmilesDialog") != null && PhraseButton() != null, r =>
                {
                    User.Tap(PhraseButton().gameObject);
                    phraseShown = Seat("_mainPlayerTextMessageComponent");
                    return "user: taps the phrase " + Phrase.ToUpperInvariant();
                }),
                new SocialJobs.Step("Mate got the phrase", r => Sent(mateClient, me).Contains(Phrase.ToUpperInvariant()), r =>
                {
                    var relayed = Sent(mateClient, me);
                    report($"job emote done: offline the local model got {offline} (own seat {shownOffline}); online Mate's seat got {string.Join(", ", relayed.Where(m => m == SmileName || m == Phrase.ToUpperInvariant()))} " +
                           $"from {me.Id} in room {me.Room?.Id}, own seat: smile {smileShown}, phrase {phraseShown}");
                    mateClient.Dispose();
                    return null;
                }),
            };
        }

        /// <summary>The messages (their MESSAGE) the server passed to a simulated client from this sender.</summary>
        private static List<string> Sent(RemotePlayer client, ServerAccount sender)
        {
            return client.Received("ActionMessage").Where(m => (string)m["Sender"] == sender.Id)
                .Select(m => (string)JObject.Parse((string)m["ActionMessage"])["MESSAGE"]).ToList();
        }

        private static Component Lobby()
        {
            return UnityEngine.Object.FindObjectOfType(Game.GetType("Assets.Scripts.UI.LobbyManager")) as Component;
        }

        /// <summary>Presses a button of the game view by the method its prefab wires the button to.</summary>
        private static string Press(string method, string what)
        {
            var view = OnlineJobs.Shown("GameActivity");
            view.GetType().GetMethod(method).Invoke(view, null);
            return "user: presses " + what;
        }

        /// <summary>What the player's own seat (the game view's message component) shows.</summary>
        private static string Seat(string component)
        {
            var view = UnityEngine.Object.FindObjectOfType(Game.GetType("GameTableUI.Activities.GameActivity.GameActivity"));
            var shown = (Assets.Scripts.MessageComponents.EmptyMessageBehaviourComponent)view.GetType().GetField(component, Members).GetValue(view);
            var text = shown.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
            return shown.IsActive ? "shown" + (text != null && !string.IsNullOrEmpty(text.text) ? " \"" + text.text + "\"" : "") : "not shown";
        }

        /// <summary>The smiles dialog's smile preview, once shown with its tap wired.</summary>
        private static Component Smile()
        {
            var type = Game.GetType("UI.Views.Lobby.Collections.Holders.Preview.SmilePreview");
            return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
                .FirstOrDefault(p => p.gameObject.activeInHierarchy && p.GetComponent<CanvasGroup>()?.alpha == 1 && type.GetField("_onClick", Members).GetValue(p) != null);
        }

        /// <summary>The phrases dialog's first phrase button that shows a phrase.</summary>
        private static Button PhraseButton()
        {
            var type = Game.GetType("Assets.Scripts.UI.Views.Table.Activity.Smiles.Text.TextSmileHolder");
            return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().SelectMany(h => h.GetComponentsInChildren<Button>())
                .FirstOrDefault(b => b.gameObject.activeInHierarchy && b.GetComponent<CanvasGroup>()?.alpha == 1 && !string.IsNullOrEmpty(b.GetComponentInChildren<TMPro.TextMeshProUGUI>()?.text));
        }

        /// <summary>The ready button of the game view's waiting panel, once it is offered.</summary>
    }
}
