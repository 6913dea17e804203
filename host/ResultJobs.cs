using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Multiplayer;
using gameLogic.eventArgs;
using model;
using UnityEngine;
using UnityEngine.UI;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;

namespace Host
{
    /// <summary>
    /// Job 7's end at an online table (`--job online-end`): the game played to its end, its results shown, and the repeat
    /// game at the same table (readied again, started on the server); a last line tells what was played and shown.
    /// </summary>
    public static class ResultJobs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int Limit = 60 * 180;

        /// <summary>Sets the job's steps on the options; false for an unknown job.</summary>
        public static bool Select(string name, BootOptions options)
        {
            if (name != "online-end")
                return false;
            options.ServerState = options.ServerState ?? new StandIns.GameServerState();
            options.Frames = Math.Max(options.Frames, Limit);
            // The bots' pace: quick enough for a whole game within a minute.
            StandIns.GameServer.BotDelay = TimeSpan.FromMilliseconds(200);
            options.AfterLobby = new Table(options.ServerState, options.Report).Step;
            return true;
        }

        /// <summary>
        /// Quick game from the lobby (bots take the free seats); the player taps "ready" and plays his seat by touches
        /// (TablePlayer) until the game ends; the table shows the results (GameResultSystem) and, once they are done,
        /// sets up the repeat game, where the player taps "ready" again and the server starts the second game.
        /// </summary>
        private sealed class Table
        {
            private static readonly Type ResultSystem = typeof(MultiplayerModel).Assembly.GetType("Assets.Scripts.GameTableUI.Systems.GameResultSystem");
            private readonly StandIns.GameServerState _state;
            private readonly Action<string> _report;
            private readonly HashSet<Button> _wired = new HashSet<Button>();
            private readonly TablePlayer _player;
            private int _frame, _rounds, _setups;
            private string _step = "lobby", _result, _shown, _firstGame, _room, _atEnd;
            private long _chipsBefore, _chipsAfter;
            private bool _resultsInProcess;

            public Table(StandIns.GameServerState state, Action<string> report)
            {
                _state = state;
                _report = report;
                _player = new TablePlayer(report);
            }

            public bool Step(BootResult boot)
            {
                _frame++;
                var account = _state.Accounts.Values.Single();
                switch (_step)
                {
                    case "lobby" when _frame > 30:
                        _chipsBefore = account.Chips;
                        _report("user: presses quick game in the lobby");
                        OnlineJobs.Lobby("BeginQuickGame");
                        _step = "ready";
                        break;
                    case "ready" when OnlineJobs.TapReady(_wired):
                        _report("user: presses ready");
                        Listen();
                        _step = "play";
                        break;
                    case "play" when _firstGame == null && account.Room?.Table != null:
                        _firstGame = account.Room.Table.GameId;
                        _room = account.Room.Id;
                        break;
                    case "play" when _result != null:
                        _chipsAfter = account.Chips;
                        _step = "results";
                        break;
                    case "play":
                        _player.Act();
                        break;
                    case "results":
                        // The results' sequence runs (GameResultSystem), then hands the table on (TableUISystem.GameEnded).
                        var inProcess = (bool)ResultSystem.GetProperty("IsShowGameResultsInProcess").GetValue(null);
                        if (inProcess && !_resultsInProcess)
                            _report("table: the results are shown");
                        if (!inProcess && _resultsInProcess)
                        {
                            _shown = Shown();
                            _report("table: the results shown: " + _shown);
                            _step = "again";
                        }
                        _resultsInProcess = inProcess;
                        break;
                    case "again" when OnlineJobs.TapReady(_wired):
                        _report("user: presses ready for the repeat game");
                        _step = "second";
                        break;
                    case "second" when _setups >= 2:
                        var second = account.Room?.Table;
                        _report($"job online-end done: {_rounds} rounds, result {_result}; at its end {_atEnd}; shown {_shown}; " +
                                $"server chips {_chipsBefore} -> {_chipsAfter}, client chips {EconomyJobs.Stored("Chips")}, games {account.Games}; repeat game readied, " +
                                (second != null && second.GameId != _firstGame ? "second game started on the server" : "no second game") +
                                (account.Room?.Id == _room ? " in the same room" : " in another room") + $", {_setups} table setups");
                        return false;
                }
                if (_frame < Limit - 60)
                    return true;
                _report($"job online-end failed at step {_step}: {_rounds} rounds, result {_result ?? "none"}, shown {_shown ?? "none"}, setups {_setups}");
                return false;
            }

            /// <summary>The rounds, the table's setups and the game's end as the model tells them.</summary>
            private void Listen()
            {
                var model = MultiplayerModel.Instance;
                model.AddCallback(CallbackType.RoundEnded, e => _rounds++, false);
                model.AddCallback(CallbackType.TableSetupFinished, e => _setups++, false);
                model.AddCallback(CallbackType.GameEnded, e =>
                {
                    var ended = (GameEndedEventArgs)e;
                    _result = ended.Reason + ": " + string.Join(", ", ended.PlayersInfo.Select(p => p.Position + " " + p.Name + " " + p.Prize));
                    _atEnd = AtEnd();
                    _report("table: game ended, " + _result + "; " + _atEnd);
                }, false);
            }

            /// <summary>What the table shows as the game ends: GameActivity's action button and the seats' action notes (MessageSystem's).</summary>
            private static string AtEnd()
            {
                var button = (Assets.Scripts.UI.Views.Table.PlayerActionButton)Hands.Field(OnlineJobs.Shown(), "_actionButton");
                var seats = (System.Collections.IDictionary)typeof(Assets.Scripts.GameTableCore.Systems.MessageSystem).GetField("MessageComponents", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var notes = seats.Values.Cast<IEnumerable<Assets.Scripts.MessageComponents.IMessageComponent>>()
                    .Select(list => list.Where(c => c.Type == Assets.Scripts.UI.Views.Table.Activity.SmaileActivity.TypeMessage.Action).ToList()).Where(list => list.Count > 0).ToList();
                var shown = notes.Count(list => list.Any(c => c.IsActive));
                return $"action button {(button.ActionType == null ? "hidden" : "shown (" + button.ActionType + ")")}, " +
                       $"action notes {(shown == 0 ? "hidden" : "shown on " + shown)} of {notes.Count} seats";
            }

            /// <summary>What the results' rows show (place, name, prize) and the rank window, when shown.</summary>
            private static string Shown()
            {
                var rows = Resources.FindObjectsOfTypeAll(typeof(MultiplayerModel).Assembly.GetType("Assets.Scripts.GameTableUI.Components.EndGame.PlayerResultComponent"))
                    .Cast<Component>().Where(r => r.gameObject.activeInHierarchy)
                    .Select(r => Text(r, "_positionText") + " " + Text(r, "_nicknameText") + " " + Text(r, "_prizeText"));
                var rank = UnityEngine.Object.FindObjectOfType(typeof(MultiplayerModel).Assembly.GetType("Assets.Scripts.UI.Views.Table.FinishGame.RankPositionWindow"));
                var window = rank == null ? "no rank window" : "rank window " + ((bool)rank.GetType().GetField("_isShown", Members).GetValue(rank) ? "shown" : "not shown");
                return string.Join(", ", rows) + "; " + window;
            }

            private static string Text(Component owner, string field)
            {
                return ((TMPro.TextMeshProUGUI)owner.GetType().GetField(field, Members).GetValue(owner)).text;
            }
        }
    }
}
