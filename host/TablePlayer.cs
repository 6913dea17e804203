using System;
using System.Collections.Generic;
using System.Linq;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The player at the table: plays the local seat the way a finger does. A card is moved by touching it in the hand
    /// and lifting the finger over the table or over a table slot (the player's input system casts its rays from the
    /// table's camera and hands the drop on); "pass" and "take all" are pressed on the table's action button. It picks
    /// among the moves the table offers (ServerTableInput.PlayerActions): a card that beats, then a card onto the
    /// table, then the button.
    /// </summary>
    sealed class TablePlayer
    {
        private static readonly Type GameActivity = typeof(GameTableSystem).Assembly.GetType("GameTableUI.Activities.GameActivity.GameActivity");
        private readonly Action<string> _report;
        private readonly Queue<Touch> _touches = new Queue<Touch>();
        private int _wait;
        private bool _ready;
        private int _refused = -1;

        /// <summary>Whether the card dropped where the rules refuse it came back to the hand.</summary>
        public bool RefusedBack { get; private set; }

        /// <summary>Whether the player presses the ready button himself (not when the tutorial's page has him tap it).</summary>
        public bool PressesReady = true;

        /// <summary>The moves made (cards and buttons).</summary>
        public int Moves { get; private set; }

        public TablePlayer(Action<string> report)
        {
            _report = report;
        }

        /// <summary>Called once a frame while the game runs.</summary>
        public void Act()
        {
            if (_touches.Count > 0)
            {
                Input.SimulateTouches(_touches.Dequeue());
                return;
            }
            if (_wait > 0 && --_wait > 0)
                return;
            // The ready button, when the table shows it (once).
            var activity = UnityEngine.Object.FindObjectOfType(GameActivity) as Component;
            var ready = activity?.GetComponentsInChildren<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == "ready_button");
            if (!_ready && ready != null && PressesReady)
            {
                _report("table: player presses ready");
                ready.onClick.Invoke();
                _ready = true;
                return;
            }
            // Asked whether a trump beats or transfers: the first button (beat).
            var dialog = UnityEngine.Object.FindObjectOfType<Assets.Scripts.UI.Dialogs.TransferOrMoveDialog>();
            if (dialog != null && dialog.SelectionResultCallback != null)
            {
                _report("table: player answers " + dialog.PlayerMoveCardAction + " with the first choice");
                dialog.OnFirstChoiceButtonClicked();
                _wait = 30;
                return;
            }
            var table = GameTableSystem.Instance;
            var actions = ServerTableInput.PlayerActions;
            if (table == null || CardsSystem.Instance == null || !CardsSystem.IsCardDontMove || actions == null || actions.Count == 0)
                return;

            string hand = table.PlayerHandZoneName;
            var moves = actions.Where(a => a.ActionType == "MoveCard" && a.ZoneFrom == hand && a.ElementToMove != null
                                           && table.CardsIndexes.TryGetValue(a.ElementToMove.ToString(), out var i) && table.CardsToPlaces[i] == hand
                                           && ServerTableInput.CheckMoveForActionAccordance(hand, a.ZoneTo, i))
                               .OrderBy(a => a.ZoneTo.StartsWith("TableSubzone") ? 0 : 1).ToList();
            if (_refused >= 0)
            {
                // The refused card is back in the hand, and the moves offered are still there.
                RefusedBack = table.CardsToPlaces[_refused] == hand;
                _report("table: the refused card is " + (table.CardsToPlaces[_refused] == hand ? "back in the hand" : "at " + table.CardsToPlaces[_refused])
                        + ", " + actions.Count + " moves still offered");
                _refused = -2;
            }
            if (moves.Count > 0 && _refused == -1)
            {
                // Once, first: a card of the hand that no offered move allows there, dropped where the rules refuse it.
                var zone = moves[0].ZoneTo;
                var refused = Enumerable.Range(0, table.CardsToPlaces.Length)
                    .FirstOrDefault(i => table.CardsToPlaces[i] == hand && !ServerTableInput.CheckMoveForActionAccordance(hand, zone, i), -1);
                if (refused >= 0)
                {
                    _refused = refused;
                    Drop(refused, zone);
                    _report("table: player drops " + table.CardsName[refused].ToString() + " to " + zone + ", a move the rules refuse");
                    _wait = 30;
                    return;
                }
            }
            if (moves.Count > 0)
            {
                var move = moves[0];
                Drop(table.CardsIndexes[move.ElementToMove.ToString()], move.ZoneTo);
                _report("table: player moves " + move.ElementToMove.ToString() + " to " + move.ZoneTo);
            }
            else
            {
                var button = activity?.GetComponentInChildren<Assets.Scripts.UI.Views.Table.PlayerActionButton>(true);
                if (button == null || button.ActionType == null)
                    return;
                _report("table: player presses " + button.ActionType);
                // What the button's tap calls.
                button.OnClicked();
            }
            Moves++;
            _wait = 30;
        }

        /// <summary>A touch on the card in the hand, held a frame, lifted over the zone's collider.</summary>
        private void Drop(int card, string zone)
        {
            var camera = Camera.main;
            var from = (Vector2)camera.WorldToScreenPoint(CardsSystem.Instance.CardsTransforms[card].position);
            var target = zone == "Table" ? TableScenes.TableDropPoint : GameObject.Find(zone).transform.position;
            var to = (Vector2)camera.WorldToScreenPoint(target);
            _touches.Enqueue(new Touch { fingerId = 0, phase = TouchPhase.Began, position = from });
            _touches.Enqueue(new Touch { fingerId = 0, phase = TouchPhase.Stationary, position = from });
            _touches.Enqueue(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = to });
        }
    }
}
