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

        /// <summary>The roles the player's own seat showed on its ring (GameActivity's avatar, kept by PlayerAvatarSystem), in the order first shown.</summary>
        public readonly List<string> Roles = new List<string>();

        /// <summary>The highest and lowest seconds the own seat's turn timer showed (-1: never shown).</summary>
        private int _timerFrom = -1, _timerTo = -1;

        /// <summary>The first action hint shown (PlayerActionHint, as it fades in), or null.</summary>
        public string Hint { get; private set; }

        /// <summary>Whether the own seat's avatar showed the disconnected stub (the "avatar_data" sprite "disconnected_avatar").</summary>
        private bool _stub;

        /// <summary>Frames the player has looked for the hint while only the action button is offered (he reads it once).</summary>
        private int _hintWait;

        public TablePlayer(Action<string> report)
        {
            _report = report;
        }

        /// <summary>Called once a frame while the game runs.</summary>
        public void Act()
        {
            Observe();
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
                // No card can be played: the first time, the player waits (up to a second) for the hint to show what he does.
                if (button == null || button.ActionType == null || Hint == null && ++_hintWait < 60)
                    return;
                _report("table: player presses " + button.ActionType);
                // What the button's tap calls.
                button.OnClicked();
            }
            Moves++;
            _wait = 30;
        }

        /// <summary>What the table's screen shows of the player's own seat this frame: its ring's role, its turn timer, the action hint.</summary>
        public void Observe()
        {
            var activity = UnityEngine.Object.FindObjectOfType(GameActivity) as Component;
            if (activity == null)
                return;
            var avatar = Hands.Field(activity, "_avatarView");
            var ring = (Component)Hands.Field(avatar, "_roleIndicator");
            var role = (string)Hands.Field(ring, "_lastRole");
            if (ring.gameObject.activeInHierarchy && role != null && !Roles.Contains(role))
                Roles.Add(role);
            var icon = (UnityEngine.UI.Image)Hands.Field(avatar, "_avatarImage");
            _stub |= icon != null && icon.sprite != null && icon.sprite.name == "disconnected_avatar";
            var timer = (Component)Hands.Field(avatar, "_timer");
            if (timer.gameObject.activeInHierarchy && int.TryParse(((UnityEngine.UI.Text)Hands.Field(timer, "_timeLabel")).text, out var seconds))
            {
                _timerFrom = Math.Max(_timerFrom, seconds);
                _timerTo = _timerTo < 0 ? seconds : Math.Min(_timerTo, seconds);
            }
            var hint = activity.GetComponentInChildren<Assets.Scripts.UI.Messages.SystemMessages.PlayerActionHint>();
            if (Hint == null && hint != null && hint.GetComponent<CanvasGroup>().alpha > 0)
                Hint = ((TMPro.TMP_Text)Hands.Field(hint, "_stateText")).text;
        }

        /// <summary>The own seat as the table showed it: "ring ROLES, timer FROM to TO s, hint "TEXT"".</summary>
        public string Seat()
        {
            return $"ring {(Roles.Count == 0 ? "never shown" : string.Join(" ", Roles))}, timer {(_timerFrom < 0 ? "never shown" : _timerFrom + " to " + _timerTo + " s")}, " +
                   $"hint {(Hint == null ? "never shown" : "\"" + Hint + "\"")}" + (_stub ? ", disconnected stub shown" : "");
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
