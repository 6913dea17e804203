/*
 * Plays Durak for one bot. Start waits until the model knows the bot's player, then subscribes to
 * its action lists and to game end; each new non-empty list arms a turn, and Update takes it,
 * after a random delay when a personality is set. A turn runs under BotTurnHandler's shared lock
 * and prefers a card move chosen by simple rules, then a pass, then taking all cards. When nothing
 * can be sent, the lock is released and the turn is re-armed, so it is tried again on a later
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Assets.AI.Durak.Personality;
using Assets.GameMode;
using Assets.Scripts;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using gameLogic.eventArgs;
using Zentenex.Helper;
using UnityEngine;
using model;

namespace Assets.AI.Durak
{

    internal class SimpleAI : MonoBehaviour
    {
        /// <summary>
        /// Player id in the model; BotFactory sets it right after instantiation, before Start runs.
        /// </summary>
        public string BotId;
        private BasePersonality _personality;

        private Player _playerAvatar;
        /// <summary>
        /// True while a turn is pending; Update keeps calling MakeTurn until a turn clears it.
        /// </summary>
        private bool _isActionsUpdated;
        private ReadOnlyCollection<ActionDescription> _actions;
        private bool _isGameEnded;
        /// <summary>
        /// Set during a turn when no action could be sent, so that the end of MakeTurn releases the
        /// lock and re-arms the turn.
        /// </summary>
        private bool _actionIsNotCompleted;
        /// <summary>
        /// Rank for each card value string, from 2 up to 14 for the ace; it is used for the king
        /// and ten thresholds and for the lowest-card fallback.
        /// </summary>
        private Dictionary<string, int> _cardValues;

        /// <summary>
        /// Polled every frame until it returns true, then dropped.
        /// </summary>
        private Func<bool> _needPreesReady;

        /// <summary>
        /// Blocks re-entry into MakeTurn.
        /// </summary>
        private bool _isLock;

        public string CurrentGameKind { get; set; }

        /// <summary>
        /// Example: a personality with a range of (1, 3), asked at Time.time 5, sets a due time
        /// between 6 and 8, and frames before that return early. Without a personality the turn is
        /// tried at once.
        /// </summary>
        private void Update()
        {
            if (_needPreesReady != null && _needPreesReady.Invoke())
            {
                _needPreesReady = null;
            }

            if (_isActionsUpdated)
            {
                if (_personality != null)
                {
                    if (!_personality.IsGenerateNextTurn)
                    {
                        _personality.GenerateNextTurn();
                    }
                    if (Time.time < _personality.TimeTurn)
                    {
                        return;
                    }
                }
                MakeTurn();
            }
        }

        public void Start()
        {
            Dispatcher.TryStartCoroutine(BindActions());
            _cardValues = new Dictionary<string, int>()
            {
                { "2", 2 },
                { "3", 3 },
                { "4", 4 },
                { "5", 5 },
                { "6", 6 },
                { "7", 7 },
                { "8", 8 },
                { "9", 9 },
                { "10", 10 },
                { "J", 11 },
                { "Q", 12 },
                { "K", 13 },
                { "A", 14 }
            };
        }

        /// <summary>
        /// Polls once per frame because the player may not be in the model yet when Start runs; it
        /// then subscribes and marks the game as running.
        /// </summary>
        private IEnumerator BindActions()
        {
            IModel model = GameLogicSelector.Model;

            _playerAvatar = model.GetPlayerById(BotId);
            while (_playerAvatar == null)
            {
                yield return null;
                _playerAvatar = model.GetPlayerById(BotId);
            }

            // The action-list event key is the player id followed by the model's key suffix.
            string actionId = _playerAvatar.Id + model.ActionDescriptionCallbackKey;

            model.RemoveCallback(actionId, OnActionDescriptionSetupCompleted);
            model.RemoveCallback(CallbackType.GameEnded, OnGameEnded);

            model.AddCallback(actionId, OnActionDescriptionSetupCompleted, false);
            model.AddCallback(CallbackType.GameEnded, OnGameEnded, false);

            _isGameEnded = false;
        }

        /// <summary>
        /// Drops pending actions so that Update stops moving; in multiplayer it also arms the ready
        /// poll.
        /// </summary>
        private void OnGameEnded(EventArgs e)
        {
            _isGameEnded = true;
            _actions = null;
            _isActionsUpdated = false;
            if (GameLogicSelector.GameMode == GameModeType.Multiplayer)
            {
                _needPreesReady = TryPressReady;
            }
        }

        private bool TryPressReady()
        {
            return true;
        }

        /// <summary>
        /// One attempt at a turn: take the lock, refresh the player, pick an action from a copy of
        /// the action list and send it. The order of choice is a card move (skipped while the bot
        /// is taking all, except in multiplayer), then a pass for an attacker or thrower, then
        /// taking all when a table slot holds one unbeaten card, and otherwise a retry while
        /// actions remain.
        /// </summary>
        private void MakeTurn()
        {
            if (_isLock)
            {
                return;
            }
            _isLock = true;

            if (!_actionIsNotCompleted)
            {
                BotTurnHandler.TryToLock(_playerAvatar.Id);
            }

            // With no actions yet, or with the lock held by another bot, the turn waits;
            // _isActionsUpdated stays true, so Update retries on the next frame.
            if (_actions == null || !BotTurnHandler.CanMakeTurn(_playerAvatar.Id))
            {
                _isLock = false;
                return;
            }

            // While this mark is set, unlock calls from any bot are queued rather than freeing the
            // lock.
            BotTurnHandler.SetMakingTurnBot(_playerAvatar.Id);

            // Roles, state and zones are read from the latest player object; the old one is kept
            // if the lookup returns null.
            Player updatedPlayer = GameLogicSelector.Model.GetPlayerById(_playerAvatar.Id);

            if (updatedPlayer != null)
            {
                _playerAvatar = updatedPlayer;
            }

            // Cleared before acting so that a sent action is not sent again; a retry sets it back
            // below, and the personality then draws a new delay.
            _isActionsUpdated = false;
            if (_personality != null)
            {
                _personality.TurnComplite();
            }

            IList<ActionDescription> descriptions =
                new List<ActionDescription>(_actions);
            ActionDescription moveCardAction = GetMoveCardAction(descriptions);

            _actionIsNotCompleted = false;
            // Example: a defender in TakeAll state in Normal mode skips its card move and, with an
            // unbeaten card on the table, takes all.
            if (moveCardAction != null
                && (_playerAvatar.State != StateType.TakeAll || GameLogicSelector.GameMode == GameModeType.Multiplayer))
            {
                Move(moveCardAction);
            }
            else if (_playerAvatar.Roles.Contains(RoleType.Attacker) || _playerAvatar.Roles.Contains(RoleType.ThrowUp))
            {
                // A passing attacker drops its moving mark and frees or queues the lock right
                // away, rather than waiting for the shared exit below.
                Pass(descriptions);
                BotTurnHandler.BotFinishedTurn();
                BotTurnHandler.TryToUnlock(_playerAvatar.Id);
            }
            else if (GameLogicSelector.Model.GetZoneByName("Table").Subzones.Any(s => s.Elements.Count == 1))
            {
                TakeAll(descriptions);
            }
            else if (descriptions.Count != 0)
            {
                _actionIsNotCompleted = true;
            }

            BotTurnHandler.BotFinishedTurn();
            // On a retry the lock is freed, or the unlock is queued if another bot is now moving,
            // and Update tries again on the next frame.
            if (_actionIsNotCompleted)
            {
                BotTurnHandler.TryToUnlock(_playerAvatar.Id);
                _actionIsNotCompleted = false;
                _isActionsUpdated = true;
            }

            _isLock = false;
        }

        private void Move(ActionDescription moveCardAction)
        {
            SyrinoLogger.Log(_playerAvatar.Name + " Move");

            // In Normal mode a non-defender's card goes to the first empty table slot. With no
            // table, nothing is sent, and the bot waits for a new action list. With no empty slot,
            // nothing is sent, and the turn is retried on a later frame.
            if (!_playerAvatar.Roles.Contains(RoleType.Defender) && GameLogicSelector.GameMode == GameModeType.Normal)
            {
                var table = GameLogicSelector.Model.GetZoneByName("Table");
                if (table == null)
                {
                    return;
                }
                var tableZone = table.Subzones.FirstOrDefault(sz => sz.Elements.Count == 0);
                if (tableZone != null)
                {
                    // The description object is shared with _actions, so the new target stays on
                    // it.
                    moveCardAction.ZoneTo = tableZone.Name;
                }
                else
                {
                    _actionIsNotCompleted = true;
                    return;
                }
            }

            SyrinoLogger.Log(_playerAvatar.Name + " Move::ActionCompleted");
            GameLogicSelector.Controller.ActionCompleted(moveCardAction);
        }

        /// <summary>
        /// Sends a pass outside Normal mode, when some player is taking all, or when every table
        /// slot is empty or holds a beaten pair. The table test sits inside the Any lambda, so it
        /// counts only when the model has at least one player. In any other case, or when there is
        /// no Pass action, the turn is retried.
        /// </summary>
        private void Pass(IList<model.ActionDescription> actions)
        {
            SyrinoLogger.Log(_playerAvatar.Name + " Pass");

            if (GameLogicSelector.GameMode != GameModeType.Normal
                || GameLogicSelector.Model.GetAllPlayers().Any(p => p.State.Equals(StateType.TakeAll)
                || GameLogicSelector.Model.GetZoneByName("Table").Subzones.All(sz => sz.Elements.Count == 2 || sz.Elements.Count == 0)))
            {
                if (actions == null)
                {
                    _actionIsNotCompleted = true;
                    return;
                }
                ActionDescription passDescription = actions.FirstOrDefault(a => a.ActionType.Equals("Pass"));
                if (passDescription == null)
                {
                    _actionIsNotCompleted = true;
                    return;
                }

                // The message key is the upper-cased action type with the suffix _1, which gives
                // PASS_1 here.
                MessageSystem.SendSmile(_playerAvatar.Id,
                    CollectionsFacade.GetItemByName<TextMessageModel>(passDescription.ActionType.ToUpper() + '_' + 1),
                    true);

                SyrinoLogger.Log(_playerAvatar.Name + " Pass::ActionCompleted");
                GameLogicSelector.Controller.ActionCompleted(passDescription);
            }
            else
            {
                _actionIsNotCompleted = true;
            }
        }

        /// <summary>
        /// Sends the first TakeAll action along with the TAKEALL message; without one, the turn is
        /// retried.
        /// </summary>
        private void TakeAll(IList<model.ActionDescription> actions)
        {
            SyrinoLogger.Log(_playerAvatar.Name + " TakeAll");

            ActionDescription tekeAllDescription = actions
                .FirstOrDefault(a => a.ActionType.Equals("TakeAll"));
            if (tekeAllDescription == null)
            {
                _actionIsNotCompleted = true;
                return;
            }

            MessageSystem.SendSmile(_playerAvatar.Id,
                CollectionsFacade.GetItemByName<TextMessageModel>(tekeAllDescription.ActionType.ToUpper()),
                true);

            SyrinoLogger.Log(_playerAvatar.Name + " TakeAll::ActionCompleted");
            GameLogicSelector.Controller.ActionCompleted(tekeAllDescription);
        }

        /// <summary>
        /// Возвращает действие хода картой, которое выбрал ИИ
        /// </summary>
        /// <param name="descriptions">Массив действий</param>
        /// <returns>Действия из массива</returns>
        private ActionDescription GetMoveCardAction(IList<ActionDescription> descriptions)
        {
            // Attackers first try a pair; defenders that cannot beat every attacked card return
            // null and so do not move a card.
            ActionDescription actionDescription = null;

            if (_playerAvatar.Roles.Contains(RoleType.Attacker))
            {
                ActionDescription pairCardDescription = FindPairCards(descriptions);

                if (pairCardDescription != null)
                {
                    return pairCardDescription;
                }
            }
            else if (_playerAvatar.Roles.Contains(RoleType.Defender))
            {
                if (!CanDefenderBeatAllCards())
                {
                    return null;
                }
            }

            // Every non-empty card is a candidate, but while the trump zone holds cards, attackers
            // and throwers skip all trumps, and defenders skip trumps ranked above the king, which
            // means only the ace.
            foreach (ActionDescription description in descriptions)
            {
                if (description.ElementToMove.IsEmpty)
                {
                    continue;
                }
                Element element = description.ElementToMove;
                if (element.Parameters["Suit"] == GameLogicSelector.Model.Trump)
                {
                    Zone trumpZone = GameLogicSelector.Model.GetZoneByName("Trump");
                    if (_playerAvatar.Roles.Contains(RoleType.Attacker)
                        || _playerAvatar.Roles.Contains(RoleType.ThrowUp))
                    {
                        if (trumpZone.Elements.Count > 0)
                        {
                            continue;
                        }
                    }
                    else if (_playerAvatar.Roles.Contains(RoleType.Defender))
                    {
                        if (trumpZone.Elements.Count > 0 && _cardValues[element.Parameters["Value"]] > _cardValues["K"])
                        {
                            continue;
                        }
                    }
                }
                // A candidate replaces the current choice when CompareElements(choice, candidate)
                // is -1, the same result that IsDefenderCardCanBeatCard reads as the first card
                // beating the second.
                if (actionDescription == null ||
                    GameLogicSelector.Model.CompareElements(actionDescription.ElementToMove, element) == -1)
                {
                    actionDescription = description;
                }
            }

            Zone table = GameLogicSelector.Model.GetZoneByName("Table");
            // If every card was held back and the attacker opens on an empty table (no slots, or
            // one empty slot), it leads the lowest rank, taking the first in list order on ties.
            // Example: trumps 6, 6 and 9 give the first 6.
            if (actionDescription == null && _playerAvatar.Roles.Contains(RoleType.Attacker))
            {
                if (table.Subzones.Count == 0 || table.Subzones.Count == 1 && table.Subzones[0].Elements.Count == 0)
                {
                    var descr = descriptions.Where(d => !d.ElementToMove.IsEmpty).ToList();
                    if (descr.Count > 0)
                    {
                        var minValue = descr.Min(d => _cardValues[d.ElementToMove.Parameters["Value"]]);
                        actionDescription = descr.FirstOrDefault(d => _cardValues[d.ElementToMove.Parameters["Value"]] == minValue);
                    }
                }
            }

            return actionDescription;
        }

        /// <summary>
        /// Возвращает лучшую пару карт для атаки
        /// </summary>
        /// <param name="descriptions">Массив действий</param>
        /// <returns>Лучшую пару для атаки</returns>
        private ActionDescription FindPairCards(IList<ActionDescription> descriptions)
        {
            // A card qualifies when another playable card has the same value in a different suit.
            Zone trumpZone = GameLogicSelector.Model.GetZoneByName("Trump");

            descriptions = descriptions.Where(d => !d.ElementToMove.IsEmpty).ToList();

            // With the trump zone empty, holding exactly one playable trump and more than three
            // cards in hand stops any pair attack.
            if (trumpZone.Elements.Count == 0)
            {
                int attackerNotUsedTrump = descriptions.Count(d => d.ElementToMove.Parameters["Suit"] == GameLogicSelector.Model.Trump);

                if (attackerNotUsedTrump == 1)
                {
                    Zone attackerZone = GameLogicSelector.Model.GetZoneByName(_playerAvatar.Zones["Hand"]);
                    if (attackerZone.Elements.Count > 3)
                    {
                        return null;
                    }
                }
            }

            ActionDescription actionDescription = null;
            foreach (var actionDescription1 in descriptions)
            {
                // While the trump zone holds cards, trumps count neither as the lead nor as a
                // partner.
                if (trumpZone.Elements.Count > 0 && actionDescription1.ElementToMove.Parameters["Suit"] == GameLogicSelector.Model.Trump)
                {
                    continue;
                }

                var descrs = descriptions.Where(d => 
                {
                    if (trumpZone.Elements.Count > 0 && d.ElementToMove.Parameters["Suit"] == GameLogicSelector.Model.Trump)
                    {
                        return false;
                    }
                    return (d.ElementToMove.Parameters["Value"] == actionDescription1.ElementToMove.Parameters["Value"]
                          && d.ElementToMove.Parameters["Suit"] != actionDescription1.ElementToMove.Parameters["Suit"]);
                }).ToList();

                if (descrs.Count > 0)
                {
                    // While trumps remain, pairs above 10 are kept back: two queens are skipped,
                    // while two tens may be led.
                    if (trumpZone.Elements.Count > 0 && _cardValues[descrs[0].ElementToMove.Parameters["Value"]]
                        > _cardValues[10.ToString()])
                    {
                        continue;
                    }
                    // Same -1 replacement rule as in GetMoveCardAction.
                    if (actionDescription == null ||
                        GameLogicSelector.Model.CompareElements(actionDescription.ElementToMove, actionDescription1.ElementToMove) == -1)
                    {
                        actionDescription = actionDescription1;
                    }
                }
            }
            return actionDescription;
        }
        
        /// <summary>
        /// Check: защитник (я) может отбиться от всех карт игрока
        /// </summary>
        private bool CanDefenderBeatAllCards()
        {
            // Greedy check: each hand card, in hand order, takes the first attacked card it beats,
            // which is then removed; the result is whether none are left, and it is true at once
            // when nothing was attacked. In the Transfer game kind, any hand card equal in value
            // to an attacked card also returns true at once.
            Zone myDeck = GameLogicSelector.Model.GetZoneByName(_playerAvatar.Zones["Hand"]);
            List<Element> myCards = new List<Element>(myDeck.Elements);

            Zone tableZone = GameLogicSelector.Model.GetZoneByName("Table");
            List<Element> attackedCards = tableZone.Subzones
                .Where(s => s.Elements.Count == 1)
                .Select(s => s.Elements[0])
                .ToList();

            foreach (Element myCard in myCards)
            {
                if (attackedCards.Count == 0)
                {
                    return true;
                }

                Element beatenAttackedCard = null;
                foreach (Element attackedCard in attackedCards)
                {
                    if (CurrentGameKind == GameKind.Transfer && attackedCard.Parameters["Value"] == myCard.Parameters["Value"])
                    {
                        return true;
                    }
                    if (IsDefenderCardCanBeatCard(myCard, attackedCard, GameLogicSelector.Model.Trump))
                    {
                        beatenAttackedCard = attackedCard;
                        break;
                    }
                }

                if (beatenAttackedCard != null)
                {
                    attackedCards.Remove(beatenAttackedCard);
                }
            }
            
            return attackedCards.Count == 0;
        }
        
        /// <summary>
        /// Check: defenderCard может отбить beatenCard с учетом заданной козырной масти trumpSuit
        /// </summary>
        private bool IsDefenderCardCanBeatCard(Element defenderCard, Element beatenCard, string trumpSuit)
        {
            // A trump beats any non-trump and any trump it compares -1 against; a non-trump beats
            // only a card of its own suit that it compares -1 against. The && binds before the ||.
            if (defenderCard.Parameters.Get("Suit") == trumpSuit)
            {
                if (beatenCard.Parameters.Get("Suit") == trumpSuit &&
                    GameLogicSelector.Model.CompareElements(defenderCard, beatenCard) == -1 ||
                    beatenCard.Parameters.Get("Suit") != trumpSuit)
                {
                    return true;
                }
            }
            else if (defenderCard.Parameters.Get("Suit") == beatenCard.Parameters.Get("Suit")
                && GameLogicSelector.Model.CompareElements(defenderCard, beatenCard) == -1)
            {
                return true;
            }
            return false;
        }

        private void OnActionDescriptionSetupCompleted(EventArgs args)
        {
            SyrinoLogger.Log(_playerAvatar.Name + " OnActionDescriptionSetupCompleted");

            var playerActionsArgs = args as PlayerActionsEventArgs;

            var actions = playerActionsArgs.Actions;
            // A null list leaves the previous actions in place; an empty list replaces them
            // without arming a turn.
            if (actions == null)
            {
                return;
            }

            SyrinoLogger.Log(_playerAvatar.Name + " OnActionDescriptionSetupCompleted; Descriptions Count: " + actions.Count);
            _actions = new ReadOnlyCollection<ActionDescription>(actions);
            if (actions.Count == 0)
            {
                return;
            }
            
            // Frees the shared lock, whoever holds it, when no bot is moving, and otherwise queues
            // this bot; it then tries to lock and arms the turn unless the game has ended.
            BotTurnHandler.TryToUnlock(_playerAvatar.Id);

            if (_actions.Count <= 0)
            {
                return;
            }

            BotTurnHandler.TryToLock(_playerAvatar.Id);
            _isActionsUpdated = !_isGameEnded;
        }

        public void SetPersonality(BasePersonality personality)
        {
            _personality = personality;
        }
    }
}
