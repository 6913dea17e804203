using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Messages.SystemMessages;
using gameLogic.eventArgs;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using model;
using Newtonsoft.Json.Linq;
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
        private const int Limit = 60 * 120;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "online" && name != "reconnect")
                return false;
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            options.Frames = Math.Max(options.Frames, Limit);
            options.AfterLobby = new Table(options.ServerState, options.Report, name == "reconnect").Step;
            return true;
        }

        /// <summary>
        /// Job 7: quick game from the lobby (bots take the free seats); at the table the player taps "ready" and plays his
        /// seat by touches (TablePlayer) until the server has taken <see cref="MovesBeforeSurrender"/> of his moves or the
        /// game ends; a game still running is surrendered through the back button's dialog; then the back button leaves
        /// for the lobby. Before he is ready, another player (Mate, a simulated client: <see cref="RemotePlayer"/>) sits down
        /// at his table and leaves it again; the table shows each in a presence hint (SystemMessages) with his name.
        /// </summary>
        private sealed class Table
        {
            private const int MovesBeforeSurrender = 3;
            private readonly StandIns.GameServerState _state;
            private readonly Action<string> _report;
            private readonly List<string> _rounds = new List<string>();
            private readonly TablePlayer _player;
            private readonly HashSet<Button> _wired = new HashSet<Button>();
            private int _frame, _moves, _actedAt = -1;
            private string _step = "lobby", _result;
            private long _chipsBefore;
            private readonly bool _reconnect;
            private string _cut;
            private int _continued;
            private string _bar, _overlay;
            private RemotePlayer _mate;
            private string _mateStep;
            private int _mateAt;
            private readonly List<string> _hints = new List<string>();
            private readonly Dictionary<Component, string> _hinted = new Dictionary<Component, string>();

            public Table(StandIns.GameServerState state, Action<string> report, bool reconnect)
            {
                _reconnect = reconnect;
                _state = state;
                _report = report;
                _player = new TablePlayer(report);
            }

            public bool Step(BootResult boot)
            {
                _frame++;
                var scene = SceneManager.GetActiveScene().name;
                _player.Observe();
                Hints();
                switch (_step)
                {
                    case "lobby" when _frame > 30:
                        _chipsBefore = _state.Accounts[boot.PlayerId].Chips;
                        if (!_reconnect)
                            _mate = new RemotePlayer(_state.CreateAccount("Mate"), _state);
                        _report("user: presses quick game in the lobby" + (_mate != null ? "; others: Mate comes online" : ""));
                        Lobby("BeginQuickGame");
                        _step = "ready";
                        break;
                    case "ready" when _mate != null && _mateStep == null && _state.Accounts[boot.PlayerId].Room is StandIns.ServerRoom room:
                        _mate.Send("JoinRoom", new JObject { { "RoomId", room.Id } });
                        _report("others: Mate sits down at the player's table");
                        _mateStep = "seated";
                        _mateAt = _frame;
                        break;
                    // He leaves once the table showed him (or a while after).
                    case "ready" when _mateStep == "seated" && (_hints.Count(h => h.EndsWith(" Mate")) > 0 || _frame - _mateAt > 120):
                        _mate.Send("ExitGame", new JObject());
                        _report("others: Mate leaves the table");
                        _mateStep = "leaving";
                        _mateAt = _frame;
                        break;
                    case "ready" when _mateStep == "leaving" && (_hints.Count(h => h.EndsWith(" Mate")) > 1 || _frame - _mateAt > 120):
                        _mate.Dispose();
                        _mateStep = "left";
                        break;
                    case "ready" when (_mate == null || _mateStep == "left") && TapReady(_wired):
                        _report("user: presses ready");
                        Listen();
                        _step = "play";
                        break;
                    case "play" when _result != null:
                        _step = "leave";
                        break;
                    case "play" when _reconnect && _cut == null && _moves >= 1 && CardsSystem.IsCardDontMove:
                        // Job 8: the connection drops (the client's own switch for it) and comes back once the client noticed.
                        _report("network: the connection drops during the game");
                        TcpClient.IsConnectionManuallyBreak = true;
                        _cut = "cut";
                        break;
                    case "play" when _cut == "cut" && !MultiplayerController.Instance.IsConnected && Overlay() == 1:
                        // Once the table shows the connection's loss (ConnectionStatusView's overlay faded in).
                        _overlay = "shown while cut";
                        _report("network: the connection is back");
                        TcpClient.IsConnectionManuallyBreak = false;
                        _cut = "back";
                        break;
                    case "play" when _cut == "back":
                        if (_continued > 0)
                        {
                            _report("table: the game goes on after the reconnect");
                            _cut = "resumed";
                            _moves = 0;
                        }
                        break;
                    case "play" when _moves >= MovesBeforeSurrender && CardsSystem.IsCardDontMove:
                        _bar = Bar();
                        _overlay += Overlay() == 0 ? ", hidden once back" : ", still shown once back";
                        _report("user: presses the back button during the game");
                        GameActivity("OnCloseButtonClicked");
                        _step = "confirm";
                        break;
                    case "play":
                        _player.Act();
                        break;
                    case "confirm" when Shown("ExitTableDialog") is Component dialog && Hands.Find("Assets.Scripts.UI.Views.Table.ExitView") is Component exit:
                        _report("user: confirms the surrender in " + ((UIView)dialog).MapName);
                        exit.GetType().GetMethod("Exit").Invoke(exit, null);
                        _result = "surrendered";
                        _step = "leave";
                        _actedAt = _frame;
                        break;
                    case "leave" when _frame - _actedAt > 60 && Shown("GameActivity") != null:
                        _report("user: presses the back button, leaving the table");
                        GameActivity("OnCloseButtonClicked");
                        _step = "left";
                        break;
                    case "left" when scene == "Lobby":
                        var account = _state.Accounts[boot.PlayerId];
                        if (_reconnect)
                            _report($"job reconnect done: connection cut during the game and back, game continued ({_continued} ContinueGame), {_moves} moves by the local seat after it, result {_result}, left; " +
                                    $"server chips {_chipsBefore} -> {account.Chips}, games {account.Games}, room {account.Room?.Id ?? "none"}; connection lost overlay {_overlay}; own seat: {_player.Seat()}");
                        else
                            _report($"job online done: ready, {_moves} moves by the local seat, {_rounds.Count} rounds, result {_result}, left; " +
                                $"server chips {_chipsBefore} -> {account.Chips}, games {account.Games}, room {account.Room?.Id ?? "none"}; Mate sat down and left; hints {(_hints.Count == 0 ? "none" : string.Join(", ", _hints))}; signal bar {_bar}; own seat: {_player.Seat()}");
                        return false;
                }
                if (_frame < Limit - 60)
                    return true;
                _report($"job online failed at step {_step}: {_moves} moves, {_rounds.Count} rounds, result {_result ?? "none"}, scene {scene}");
                return false;
            }

            /// <summary>The presence hints the table's system messages show, each as it comes up: its action and the player's name.</summary>
            private void Hints()
            {
                var messages = SystemMessages.Instance;
                if (messages == null)
                    return;
                foreach (var hint in messages.GetComponentsInChildren<RoomUserPresenceHint>(true))
                {
                    var shown = hint.gameObject.activeInHierarchy ? $"\"{Hands.Field<TMPro.TMP_Text>(hint, "_action").text}\" {Hands.Field<TMPro.TMP_Text>(hint, "_nameUser").text}" : null;
                    if (shown != null && (!_hinted.TryGetValue(hint, out var was) || was != shown))
                    {
                        _hints.Add(shown);
                        _report("table: hint " + shown);
                    }
                    _hinted[hint] = shown;
                }
            }

            /// <summary>The table's moves, rounds and the game's end as the model tells them (a move of the local seat once the server made it).</summary>
            private void Listen()
            {
                var model = MultiplayerModel.Instance;
                var me = (string)EconomyJobs.Stored("PlayerId");
                model.AddCallback(CallbackType.ElementMoved, e => { if (((ElementMovedEventArgs)e).Author == me) _moves++; }, false);
                model.AddCallback(CallbackType.RoundEnded, e => _rounds.Add(((StringDataEventArgs)e).Data), false);
                model.AddCallback(CallbackType.TableSetupFinished, e => { if (((TableSetupFinishedEventArgs)e).IsContinue) _continued++; }, false);
                model.AddCallback(CallbackType.GameEnded, e =>
                {
                    var ended = (GameEndedEventArgs)e;
                    _result = ended.Reason + ": " + string.Join(", ", ended.PlayersInfo.Select(p => p.Position + " " + p.Name + " " + p.Prize));
                    _report("table: game ended, " + _result);
                }, false);
            }

            /// <summary>The connection-lost overlay's opacity on the table's screen (ConnectionStatusView fades it in and out).</summary>
            private static float Overlay()
            {
                var view = Shown()?.GetComponentInChildren<UI.GameTable.ConnectionStatusView>();
                return view == null ? -1 : view.GetComponent<CanvasGroup>().alpha;
            }

            /// <summary>The table's signal bar (ConnectionSystem's status bar): its bars shown of all, and its state.</summary>
            private static string Bar()
            {
                var bar = Shown().GetComponentInChildren<Assets.Scripts.GameTableUI.Components.Connection.ConnectionStatusBarComponent>();
                var bars = (Image[])bar.GetType().GetField("_bars", Members).GetValue(bar);
                return $"{bars.Count(b => b.gameObject.activeSelf)} of {bars.Length} bars, {bar.GetType().GetField("_currentStatus", Members).GetValue(bar)}";
            }

            private static void GameActivity(string method)
            {
                var view = Shown();
                view.GetType().GetMethod(method).Invoke(view, null);
            }
        }

        /// <summary>The navigator's view of that name once it is shown.</summary>
        internal static UIView Shown(string mapName = "GameActivity")
        {
            return NavigationController.IsInitialized
                ? NavigationController.Instance.GetViews().FirstOrDefault(v => v != null && v.MapName == mapName && v.ViewState == UIView.State.Shown)
                : null;
        }

        /// <summary>The ready button of the table's shown view (GameActivity's WaitingComponent) once it is offered, with its panel.</summary>
        internal static (Button button, Component waiting) ReadyButton()
        {
            var game = Shown();
            var waiting = game == null ? null : (Component)game.GetType().GetField("_waitingComponent", Members).GetValue(game);
            var button = waiting == null ? null : (Button)waiting.GetType().GetField("_readyButton", Members).GetValue(waiting);
            return button != null && button.gameObject.activeInHierarchy && button.interactable ? (button, waiting) : (null, null);
        }

        /// <summary>
        /// The ready button once it is offered (else null); its prefab calls OnReadyButtonClicked on click, which the host adds
        /// once (the buttons in wired have it) to the shown copy.
        /// </summary>
        internal static Button WireReady(HashSet<Button> wired)
        {
            var (button, waiting) = ReadyButton();
            if (button != null && wired.Add(button))
                button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), waiting, "OnReadyButtonClicked"));
            return button;
        }

        /// <summary>Taps the ready button once it is offered, its prefab's call added (<see cref="WireReady"/>).</summary>
        internal static bool TapReady(HashSet<Button> wired)
        {
            var button = WireReady(wired);
            if (button == null)
                return false;
            User.Tap(button.gameObject);
            return true;
        }

        internal static void Lobby(string method)
        {
            var type = typeof(MultiplayerModel).Assembly.GetType("Assets.Scripts.UI.LobbyManager");
            var lobby = type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
            type.GetMethod(method, Type.EmptyTypes).Invoke(lobby, null);
        }
    }
}
