using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Job 6's table created through the new game screen (`--job create`), run once the lobby is reached, with a last
    /// line "job create done: ..." telling what the screen showed and what the server stand-in holds.
    /// </summary>
    public static class CreateJobs
    {
        private const string BeginGame = "Assets.Scripts.UI.Views.Lobby.CreateGame.BeginGameActivity", SelectTable = "Assets.Scripts.UI.Views.Lobby.Body.SelectTableActivity";
        private static readonly Type ParameterButton = typeof(Assets.Multiplayer.MultiplayerController).Assembly.GetType("Assets.Scripts.UI.Views.Lobby.CreateGame.RoomParameterButtonView");

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "create")
                return false;
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            options.AfterLobby = SocialJobs.Steps(Create(options.ServerState), name, options.Report);
            return true;
        }

        /// <summary>
        /// The calls the screens' prefabs set on the new game screen's controls, added once to the shown copies: the table
        /// list's play button opens the screen (LobbyManager.ShowNewGameActivity), each choice's button picks its value
        /// (RoomParameterButtonView.OnButtonClick), the create-game button starts the game.
        /// </summary>
        internal static void WireNewGameScreen()
        {
            Hands.WireChild(SelectTable, "BodyPlayBtn", view => () => OnlineJobs.Lobby("ShowNewGameActivity"));
            Hands.WireChild(BeginGame, "CreateGameButton", "OnCreateGameButtonClick");
            var screen = Hands.Find(BeginGame);
            if (screen == null)
                return;
            foreach (var button in screen.GetComponentsInChildren(ParameterButton))
                Hands.WireChild(BeginGame, button.name, view => () => ParameterButton.GetMethod("OnButtonClick", Type.EmptyTypes).Invoke(button, null));
        }

        /// <summary>
        /// Job 6, a table created through the new game screen: another player's public table is open on the server. The
        /// table list's play button opens the new game screen; the player picks 5 players, then the 24-card deck, which
        /// the screen does not play with 5 (it sets the players back); he picks 4 players and the throwing variant, turns
        /// the private table's tumbler on and presses create. The server holds a private room of those rules with the
        /// player seated, and another player's table list (GetRooms) shows the open table only.
        /// </summary>
        private static List<SocialJobs.Step> Create(StandIns.GameServerState state)
        {
            var open = NotifyJobs.OpenRoom(state, "Owner", 36);
            string shown = null, corrected = null, picked = null;
            StandIns.ServerRoom room = null;
            RemotePlayer guest = null;
            return new List<SocialJobs.Step>
            {
                new SocialJobs.Step("the lobby's table list", r => SocialJobs.BackToLobby(), r =>
                {
                    WireNewGameScreen();
                    Hands.TapChild(SelectTable, "BodyPlayBtn");
                    return "user: taps the table list's play button";
                }),
                new SocialJobs.Step("the new game screen", r => OnlineJobs.Shown("BeginGameActivity") != null, r =>
                {
                    shown = Picked();
                    return Tap("FivePlayersContainer");
                }),
                new SocialJobs.Step("5 players picked", r => Picked("_playersCountButtonsContainer") == "5", r => Tap("Cards24")),
                new SocialJobs.Step("the 24-card deck picked", r => Picked("_cardsCountButtonsContainer") == "24", r =>
                {
                    corrected = Picked();
                    return Tap("FourPlayersContainer");
                }),
                new SocialJobs.Step("4 players picked", r => Picked("_playersCountButtonsContainer") == "4", r => Tap("ThrowingKind")),
                new SocialJobs.Step("the throwing variant picked", r => Picked("_gameKindButtonsContainer") == "Throwing", r =>
                {
                    User.Tap(Toggle().gameObject);
                    return "user: turns the private table's tumbler on";
                }),
                new SocialJobs.Step("the tumbler on", r => Toggle().isOn, r =>
                {
                    picked = Picked() + ", private";
                    return Tap("CreateGameButton");
                }),
                new SocialJobs.Step("the player seated at his table", r => (room = state.Accounts[r.PlayerId].Room) != null && OnlineJobs.Shown() != null, r =>
                {
                    guest = new RemotePlayer(state.CreateAccount("Guest"), state);
                    guest.Send("GetRooms", new JObject());
                    return "server: Guest, in his lobby, asks for the open tables";
                }),
                new SocialJobs.Step("Guest's table list", r => guest.Received("GetRooms").Count > 0, r =>
                {
                    var listed = guest.Received("GetRooms")[0]["Rooms"].Select(x => (string)x["Id"]).ToList();
                    guest.Dispose();
                    return $"job create done: the new game screen showed {shown}; 5 players, then 24 cards showed {corrected}; picked {picked}; " +
                           $"server room {room.Id}: {room.PlayersExpected} players, {room.CardsCount} cards, {room.GameKind}, private {room.IsPrivate}, bet {room.Bet}, " +
                           $"seats: {NotifyJobs.Seats(room, r.PlayerId)}; Guest's table list: {(listed.Count == 0 ? "none" : string.Join(", ", listed))} (the open table {open.Id})";
                })
            };
        }

        /// <summary>Taps the named button on the new game screen, its prefab's call added.</summary>
        private static string Tap(string button)
        {
            WireNewGameScreen();
            Hands.TapChild(BeginGame, button);
            return "user: taps " + button;
        }

        /// <summary>The value the group shows picked: its buttons whose background has the picked colour ("Colors": EnableFilterBackground).</summary>
        private static string Picked(string group)
        {
            var container = (Component)Hands.Field(Hands.Find(BeginGame), group);
            return string.Join("+", container.GetComponentsInChildren(ParameterButton).Where(b => b.GetComponent<Image>().color == Color.yellow).Select(b => Hands.Field(b, "_text")));
        }

        /// <summary>The three groups' picked values: "N players, N cards, VARIANT".</summary>
        private static string Picked()
        {
            return $"{Picked("_playersCountButtonsContainer")} players, {Picked("_cardsCountButtonsContainer")} cards, {Picked("_gameKindButtonsContainer")}";
        }

        /// <summary>The private table tumbler's toggle on the shown new game screen.</summary>
        private static Toggle Toggle()
        {
            return (Toggle)Hands.Field(Hands.Field(Hands.Find(BeginGame), "_privateTableTumbler"), "_toggle");
        }

    }
}
