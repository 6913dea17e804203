using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer;
using Assets.Scripts.GameTableCore.Systems;
using gameLogic.eventArgs;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;

namespace Host
{
    /// <summary>
    /// Jobs at an online table (`--job NAME`), run once the lobby is reached: the player's taps frame by frame against
    /// the server stand-in's table and its bots, and a last line telling what was played ("job NAME done: ...").
    /// </summary>
    public static class OnlineJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int Limit = 60 * 240;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "online")
                return false;
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            options.Frames = Math.Max(options.Frames, Limit);
            options.AfterLobby = new Table(options.ServerState, options.Report).Step;
            return true;
        }

        /// <summary>
        /// Job 7: quick game from the lobby; at the table the player taps "ready", plays his seat's moves as the server
        /// offers them until the game ends and its results are shown, taps "ready" for the next game, surrenders it
        /// through the back button's dialog, and leaves for the lobby.
        /// </summary>
        private sealed class Table
        {
            private readonly StandIns.GameServerState _state;
            private readonly Action<string> _report;
            private readonly List<string> _rounds = new List<string>();
            private int _frame, _games, _moves, _readies, _actedAt = -1;
            private string _step = "lobby", _result;
            private List<ActionDescription> _answered;
            private long _chipsBefore;
            private bool _listening, _resultsShown;
            private readonly HashSet<Button> _wired = new HashSet<Button>();

            public Table(StandIns.GameServerState state, Action<string> report)
            {
                _state = state;
                _report = report;
            }

            public bool Step(BootResult boot)
            {
                _frame++;
                var scene = SceneManager.GetActiveScene().name;
                switch (_step)
                {
                    case "lobby" when _frame > 30:
                        _chipsBefore = _state.Accounts.Values.Single().Chips;
                        Scenes.AddTableInviteHolders();
                        _report("user: presses quick game in the lobby");
                        Lobby("BeginQuickGame");
                        _step = "ready";
                        break;
                    case "ready" when TapReady():
                        _readies++;
                        _report("user: presses ready");
                        Listen();
                        _step = _games == 0 ? "play" : "surrender";
                        break;
                    case "play":
                        Play();
                        if (_result != null)
                            _step = "results";
                        break;
                    case "results":
                        _resultsShown |= Results();
                        if (_resultsShown && !Results())
                        {
                            _report("table: the results were shown; the table waits for the next game");
                            _step = "ready";
                        }
                        break;
                    case "surrender" when MultiplayerModel.Instance.State == MultiplayerModel.MultiplayerGameState.GameStarted && CardsSystem.IsCardDontMove:
                        _report("user: presses the back button during the game");
                        GameActivity("OnCloseButtonClicked");
                        _step = "confirm";
                        break;
                    case "confirm" when Hands.Find("Assets.Scripts.UI.Views.Table.ExitView") is Component exit && exit.gameObject.activeInHierarchy:
                        _report("user: confirms the surrender");
                        exit.GetType().GetMethod("Exit").Invoke(exit, null);
                        _step = "leave";
                        _actedAt = _frame;
                        break;
                    case "leave" when _frame - _actedAt > 60:
                        _report("user: presses the back button, now leaving");
                        GameActivity("OnCloseButtonClicked");
                        _step = "left";
                        break;
                    case "left" when scene == "Lobby":
                        var account = _state.Accounts.Values.Single();
                        _report($"job online done: ready {_readies} times, {_moves} moves by the local seat, {_rounds.Count} rounds, result {_result}, " +
                                $"surrendered the next game, left; server chips {_chipsBefore} -> {account.Chips}, games {account.Games}, room {account.Room?.Id ?? "none"}");
                        return false;
                }
                if (_frame < Limit - 60)
                    return true;
                _report($"job online failed at step {_step}: {_moves} moves, {_rounds.Count} rounds, result {_result ?? "none"}, scene {scene}");
                return false;
            }

            /// <summary>The table's rounds and the game's end as the model tells them.</summary>
            private void Listen()
            {
                if (_listening)
                    return;
                _listening = true;
                var model = MultiplayerModel.Instance;
                model.AddCallback(CallbackType.RoundEnded, e => _rounds.Add(((StringDataEventArgs)e).Data), false);
                model.AddCallback(CallbackType.GameEnded, e =>
                {
                    var ended = (GameEndedEventArgs)e;
                    _games++;
                    _result = ended.Reason + ": " + string.Join(", ", ended.PlayersInfo.Select(p => p.Position + " " + p.Name + " " + p.Prize));
                    _report("table: game ended, " + _result);
                }, false);
            }

            /// <summary>
            /// The local seat's turn: once the cards lie still, a card the server offers is dropped where it may go (the
            /// input system's drop, InputReceiverSystem), else the action button offers pass or take-all and is pressed.
            /// </summary>
            private void Play()
            {
                var offered = ServerTableInput.PlayerActions;
                if (offered == null || offered.Count == 0 || !CardsSystem.IsCardDontMove || _frame - _actedAt < 20 || ReferenceEquals(offered, _answered))
                    return;
                var table = GameTableSystem.Instance;
                var card = offered.Where(a => a.ActionType == "MoveCard" && a.ElementToMove != null && table.CardsIndexes.ContainsKey(a.ElementToMove.ToString()))
                    .OrderBy(a => a.ZoneTo == "Table" ? 1 : 0).FirstOrDefault();
                _actedAt = _frame;
                _answered = offered;
                _moves++;
                if (card != null)
                {
                    _report("user: drops " + card.ElementToMove + " on " + card.ZoneTo);
                    InputReceiverSystem.AddAction(new KeyValuePair<int, string>(table.CardsIndexes[card.ElementToMove.ToString()], card.ZoneTo));
                    return;
                }
                var button = GameField("_actionButton");
                var type = (string)button.GetType().GetProperty("ActionType").GetValue(button);
                _report("user: presses the action button (" + type + ")");
                button.GetType().GetMethod("OnClicked").Invoke(button, null);
            }

            /// <summary>
            /// Taps the ready button of the table's shown view (GameActivity's WaitingComponent) once it is offered; its
            /// prefab calls OnReadyButtonClicked on click, which the host adds once to the shown copy.
            /// </summary>
            private bool TapReady()
            {
                var game = Shown();
                var waiting = game == null ? null : (Component)game.GetType().GetField("_waitingComponent", Members).GetValue(game);
                var button = waiting == null ? null : (Button)waiting.GetType().GetField("_readyButton", Members).GetValue(waiting);
                if (button == null || !button.gameObject.activeInHierarchy || !button.interactable)
                    return false;
                if (_wired.Add(button))
                    button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), waiting, "OnReadyButtonClicked"));
                User.Tap(button.gameObject);
                return true;
            }

            /// <summary>The table's view once the navigator shows it.</summary>
            private static UIView Shown()
            {
                return NavigationController.IsInitialized
                    ? NavigationController.Instance.GetViews().FirstOrDefault(v => v != null && v.MapName == "GameActivity" && v.ViewState == UIView.State.Shown)
                    : null;
            }

            private void Debug()
            {
                try
                {
                    var ui = GameTableUI.Systems.TableUISystem.Instance;
                    var model = MultiplayerModel.Instance;
                    var paused = typeof(MultiplayerModel).GetField("_isDataReceivingPaused", Members).GetValue(model);
                    var queue = (System.Collections.ICollection)typeof(MultiplayerModel).GetField("_responses", Members).GetValue(model);
                    var room = (Assets.Multiplayer.Rooms.Room)EconomyJobs.Stored("CurrentRoom");
                    _report($"debug: step {_step} model {model.State} paused {paused} queued {queue.Count} ui {ui?.GameState.Get()} active {ui?.IsActive} players {GameTableSystem.Instance?.PlayersData?.Count} room {room?.Id} {room?.Players?.Count}/{room?.PlayersExpected} actions {ServerTableInput.PlayerActions?.Count}");
                }
                catch (Exception e) { _report("debug: " + e.Message); }
            }

            private static bool Results()
            {
                return (bool)typeof(GameTableSystem).Assembly.GetType("Assets.Scripts.GameTableUI.Systems.GameResultSystem")
                    .GetProperty("IsShowGameResultsInProcess", BindingFlags.Static | BindingFlags.Public).GetValue(null);
            }

            private static object GameField(string field)
            {
                var view = Shown();
                return view.GetType().GetField(field, Members).GetValue(view);
            }

            private static void GameActivity(string method)
            {
                var view = Shown();
                view.GetType().GetMethod(method).Invoke(view, null);
            }

            private static void Lobby(string method)
            {
                var type = typeof(MultiplayerModel).Assembly.GetType("Assets.Scripts.UI.LobbyManager");
                var lobby = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
                type.GetMethod(method, Type.EmptyTypes).Invoke(lobby, null);
            }
        }
    }
}
