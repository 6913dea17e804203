using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.GameMode;
using gameLogic.eventArgs;
using model;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The jobs the host runs from the lobby (`--job NAME`): "bots" presses the offline game against bots
    /// (LobbyManager.BeginGameWithBots), "demo" the tutorial's demonstration game (BeginDemonstrationGame); the host reports
    /// the rounds and the game's end as the model tells them; the local seat is played through the table's input
    /// (<see cref="TablePlayer"/>).
    /// </summary>
    public sealed class Jobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Type LobbyManager = typeof(GameLogicSelector).Assembly.GetType("Assets.Scripts.UI.LobbyManager");
        private readonly string _name;
        private readonly Action<string> _report;
        private bool _started;
        private TablePlayer _player;

        /// <summary>The game's end as the model told it: the reason and the finished players (the fool last).</summary>
        public GameEndedEventArgs Ended { get; private set; }
        /// <summary>The finished players' names in order (the fool last), as the game's end told them.</summary>
        public List<string> Finished { get; private set; }
        public readonly List<string> Rounds = new List<string>();

        public Jobs(string name, Action<string> report)
        {
            _name = name;
            _report = report;
            _player = new TablePlayer(report);
        }

        public static Func<bool> Named(string name, BootOptions options)
        {
            if (name == "vk" || name == "google")
                return PressInAuthenticationActivity(name == "vk" ? "_vkButton" : "_continueButton", options.Report);
            if (name != "bots" && name != "demo")
                throw new ArgumentException("unknown job " + name + " (bots, demo, vk, google)");
            var job = new Jobs(name, line => options.Report(line));
            return () =>
            {
                if (!job.Step())
                    return false;
                options.Report("job " + name + " done: " + job.Summary() + "; own seat: " + job._player.Seat());
                return true;
            };
        }

        /// <summary>
        /// In the lobby, presses a button of the sign-in activity it opens on entry (VK, or "continue", which signs in with
        /// Google), by its onClick as a tap does, then lets three seconds of frames run for the server's answer.
        /// </summary>
        private static Func<bool> PressInAuthenticationActivity(string button, Action<string> report)
        {
            var type = typeof(GameLogicSelector).Assembly.GetType("Assets.Scripts.LobbyUI.Authentication.AuthenticationActivity");
            int pressedAt = -1, frame = 0, shownFor = 0;
            return () =>
            {
                frame++;
                if (pressedAt < 0)
                {
                    var view = UnityEngine.Object.FindObjectOfType(type) as Component;
                    // Once its appearance has played (a second after it is on screen).
                    var screen = Screens.Current() ?? "";
                    if (view == null || !view.gameObject.activeInHierarchy || !screen.Contains("AuthenticationActivity") || ++shownFor < 60)
                        return false;
                    report("user: presses " + button + " in AuthenticationActivity");
                    ((UnityEngine.UI.Button)type.GetField(button, Members).GetValue(view)).onClick.Invoke();
                    pressedAt = frame;
                }
                return frame - pressedAt > 180;
            };
        }

        /// <summary>Called each frame from the lobby on: starts the game once; true once the game ended.</summary>
        public bool Step()
        {
            if (Ended != null)
                return true;
            if (_started)
            {
                _player.Act();
                return false;
            }
            if (!_started)
            {
                var lobby = UnityEngine.Object.FindObjectOfType(LobbyManager);
                if (lobby == null)
                    return false;
                _started = true;
                _report("user: starts " + (_name == "demo" ? "the demonstration game" : "a game against bots") + " from the lobby");
                // The lobby's entry points, as the tutorial and the single-player button call them.
                LobbyManager.GetMethod(_name == "demo" ? "BeginDemonstrationGame" : "BeginGameWithBots", Members, null, Type.EmptyTypes, null).Invoke(lobby, null);
                GameLogicSelector.Model.AddCallback(model.CallbackType.RoundEnded, OnRoundEnded, false);
                GameLogicSelector.Model.AddCallback(model.CallbackType.GameEnded, OnGameEnded, false);
                return false;
            }
            return false;
        }

        private void OnRoundEnded(EventArgs args)
        {
            var reason = (args as StringDataEventArgs)?.Data;
            Rounds.Add(reason);
            _report("table: round " + Rounds.Count + " ended (" + reason + ")");
        }

        private void OnGameEnded(EventArgs args)
        {
            Ended = (GameEndedEventArgs)args;
            Finished = Ended.PlayersInfo.Select(p => p.Name).ToList();
            _report("table: game ended (" + Ended.Reason + "), finished in order: " + string.Join(", ", Finished));
        }

        /// <summary>What the game came to, once it ended: its rounds, the fool, the others in the order they finished, the player's moves.</summary>
        public string Summary()
        {
            return Rounds.Count + " rounds, fool " + Finished.LastOrDefault() + ", finished " + string.Join(", ", Finished.Take(Finished.Count - 1))
                   + ", " + _player.Moves + " moves by the player" + (_player.RefusedBack ? ", a refused card back in the hand" : "");
        }
    }
}
