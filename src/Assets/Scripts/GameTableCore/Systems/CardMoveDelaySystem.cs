/*
 * Holds back new cards headed into a player's hand zone, so cards land there one at a time. Once a
 * hand zone accepts a card, other new cards aimed at it are refused until that zone's timer counts
 * down from _delay. CanCardMove is asked before each move that is not flagged movable. Accepted
 * cards are recorded as in motion, and CardFinishedMove drops that record once the move is
 * scheduled. Update resets state on request, rebuilds the zone list from setup or continue data,
 * and ticks the active timers by frame time.
 */
using model;
using System;
using System.Collections.Generic;
using Assets.Scripts.GameTableUI.Helpers;
using gameLogic.durak;
using gameLogic.eventArgs;
using global::GameTableCore.Inputs;
using global::GameTableCore.Systems;
using UnityEngine;

namespace Assets.Scripts.GameTableCore.Systems
{
    internal class CardMoveDelaySystem : MonoBehaviour
    {
        /// <summary>
        /// Seconds a hand zone stays closed to new cards after it accepts one.
        /// </summary>
        [SerializeField]
        private float _delay;

        /// <summary>
        /// Remaining closed time per hand zone name. A destination missing from this map is never
        /// throttled.
        /// </summary>
        private Dictionary<string, float> _currentMovementDelay;

        /// <summary>
        /// Card index to destination for cards that were accepted but not yet reported finished. It
        /// lets the same card pass again while its zone's timer is still running.
        /// </summary>
        private Dictionary<int, string> _cardsInMotion;

        /// <summary>
        /// Zone names whose timers UpdateSlotDelayTimers decrements. InitData fills it together
        /// with _currentMovementDelay.
        /// </summary>
        private List<string> _delayZones;

        private TableCallbacksInitializer _callbacksInitializer;

        private void Awake()
        {
            _currentMovementDelay = new Dictionary<string, float>();
            _cardsInMotion = new Dictionary<int, string>();
            _delayZones = new List<string>();
            // Registering and unregistering the TableSetupFinished callback is handed to this
            // helper, which Update drives through Check.
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks, RemoveCallbacks);
        }

        private void Update()
        {
            // A reset request wins over everything else and also skips this frame's timer
            // decrement.
            if (ResetGameSystem.NeedToReset)
            {
                ResetData();
                return;
            }

            // This runs on every frame the condition holds. InitData clears all timers and
            // in-motion records each time.
            if (ServerTableInput.IsContinue && PlayerData.PlayerDataStorage.ContinueGameData != null)
            {
                OnTableSetupFinished(PlayerData.PlayerDataStorage.ContinueGameData);
            }

            _callbacksInitializer.Check();

            UpdateSlotDelayTimers();
        }

        private void AddCallbacks()
        {
            Assets.GameMode.GameLogicSelector.Model.AddCallback(CallbackType.TableSetupFinished, OnTableSetupFinished, false);
        }

        private void RemoveCallbacks()
        {
            Assets.GameMode.GameLogicSelector.Model.RemoveCallback(CallbackType.TableSetupFinished, OnTableSetupFinished);
        }

        /// <summary>
        /// Wipes all state, then registers each player's PlayerHand zone with a zero timer. Players
        /// without that zone are skipped.
        /// </summary>
        private void InitData(IEnumerable<Player> players)
        {
            _currentMovementDelay.Clear();
            _cardsInMotion.Clear();
            _delayZones.Clear();
            foreach (var player in players)
            {
                if (player.Zones.ContainsKey(DurakZoneName.PlayerHand))
                {
                    var zone = player.Zones[DurakZoneName.PlayerHand];
                    _currentMovementDelay[zone] = 0;
                    _delayZones.Add(zone);
                }
            }
        }

        private void OnTableSetupFinished(EventArgs args)
        {
            // The cast throws if the args are of another type. The callback is only registered for
            // TableSetupFinished.
            var eventData = (TableSetupFinishedEventArgs)args;
            InitData(eventData.State.Players);
        }

        public bool CanCardMove(string origin, string destination, int cardIndex, out bool isCardAlreadyInMotion)
        {
            isCardAlreadyInMotion = false;
            // Dealing a card from no zone into the deck is allowed before any other check, even
            // before zones exist.
            if (String.IsNullOrEmpty(origin) && destination != null && destination.Equals(DurakZoneName.Deck))
            {
                return true;
            }
            if (destination == null || cardIndex == -1)
            {
                return false;
            }
            // Zones are built lazily here from GameTableSystem's players, and this call is
            // refused. The caller's diff produces the same move again next frame, so the card is
            // retried.
            if (_currentMovementDelay.Count == 0)
            {
                InitData(GameTableSystem.Instance.PlayersData);
                return false;
            }
            // Only hand zones are throttled. Every other destination passes.
            if (!_currentMovementDelay.ContainsKey(destination))
            {
                return true;
            }
            isCardAlreadyInMotion = _cardsInMotion.ContainsKey(cardIndex);
            // Example with _delay 0.3: the first card into a hand sets the timer to 0.3 and
            // passes. A different card on the next frame sees about 0.28, above epsilon, and is
            // refused. A card already in motion passes regardless.
            if (_currentMovementDelay[destination] > float.Epsilon && !isCardAlreadyInMotion)
            {
                return false;
            }
            // Only a newly accepted card restarts its zone's timer.
            if (!isCardAlreadyInMotion)
            {
                _currentMovementDelay[destination] = _delay;
                _cardsInMotion[cardIndex] = destination;
            }
            return true;
        }

        public void CardFinishedMove(int cardIndex)
        {
            if (cardIndex == -1)
            {
                return;
            }
            _cardsInMotion.Remove(cardIndex);
        }

        private void UpdateSlotDelayTimers()
        {
            foreach (var currentKey in _delayZones)
            {
                // A timer stops once it is at or below epsilon. It may end slightly negative,
                // which still counts as open.
                if (_currentMovementDelay[currentKey] > float.Epsilon)
                {
                    _currentMovementDelay[currentKey] -= Time.deltaTime;
                }
            }
        }

        private void ResetData()
        {
            _delayZones.Clear();
            _currentMovementDelay.Clear();
            _cardsInMotion.Clear();
        }
    }
}
