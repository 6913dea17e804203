/*
 * Turns queued card drops into server actions for the local player, one drop per frame. Other code
 * enqueues a card index and a target zone through AddAction. Update dequeues the drop, and
 * ExecuteMove looks for a matching hand-to-zone action in ServerTableInput.PlayerActions. In the
 * transfer game kind a defender's drop can be ambiguous, so NeedToClarifyMove classifies it. For
 * the trump cases the available actions are parked in _backupActions while GameTableSystem asks
 * the player, and the answer either sends an action or restores the list and publishes
 * CardPlaceCorrection. CardPlaceCorrection and WasTakeAllActionRemoved last only until this
 * component's next Update, and a game reset drops all pending state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.GameMode;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Scripts;
using GameTableCore.Inputs;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.PlayerData;
using GameTableCore.Systems;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using DurakZoneName = gameLogic.durak.DurakZoneName;

namespace Assets.Scripts.GameTableCore.Systems
{
    public class InputReceiverSystem : MonoBehaviour
    {
        /// <summary>
        /// Destination for a card that has to be shown in a zone other than where it was dropped:
        /// CardIndex comes from GameTableSystem.CardsIndexes, and NewPlace is a zone name.
        /// </summary>
        public struct CardRelocationInfo
        {
            public CardRelocationInfo(int cardIndex, string newPlace)
            {
                CardIndex = cardIndex;
                NewPlace = newPlace;
            }
            public int CardIndex { get; private set; }
            public string NewPlace { get; private set; }
        }

        /// <summary>
        /// How a hand-to-zone drop is handled: Move is sent at once, Transfer is sent after every
        /// other action is hidden, and both Trump kinds go through the trump-transfer dialog first.
        /// </summary>
        public enum PlayerMoveCardAction
        {
            Transfer,
            TrumpTransfer,
            Move,
            TrumpMove
        }

        /// <summary>
        /// Pending drops as (card index, target zone name). The queue is static so that AddAction
        /// needs no instance reference.
        /// </summary>
        private static Queue<KeyValuePair<int, string>> _actions;
        /// <summary>
        /// Copy of the action list taken while a transfer or the trump dialog is pending; it is put
        /// back into ServerTableInput.PlayerActions when the drop is cancelled or cannot be
        /// applied.
        /// </summary>
        private List<ActionDescription> _backupActions;
        /// <summary>
        /// Set from the dialog callback and cleared at the start of every Update, so readers see it
        /// only until this component's next frame.
        /// </summary>
        public static CardRelocationInfo? CardPlaceCorrection { get; private set; }

        private TableCallbacksInitializer _callbacksInitializer;

        /// <summary>
        /// Raised when the defender's TakeAll action was removed locally; cleared at the start of
        /// the next Update.
        /// </summary>
        private static bool _wasTakeAllActionRemoved;
        public static bool WasTakeAllActionRemoved { get { return _wasTakeAllActionRemoved; } }
        /// <summary>
        /// True while the trump dialog is open; OnActionsUpdated copies incoming actions into
        /// _backupActions only in this state.
        /// </summary>
        public static bool IsInAskingTransferState { get; private set; }

        public static void AddAction(KeyValuePair<int, string> moveInfo)
        {
            _actions.Enqueue(moveInfo);
        }
        
        private void Awake()
        {
            // The queue is static but is recreated here, so a second instance waking discards any
            // drops already queued.
            _actions = new Queue<KeyValuePair<int, string>>();
            // AddCallbacks and RemoveCallbacks are handed to the initializer, which is polled
            // through Check in Update.
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks, RemoveCallbacks);
        }

        private void Update()
        {
            // These one-frame signals are reset before anything else, so a value set by the dialog
            // callback or by PredictiveDefenderRemoveTakeAllAction survives only until this point.
            CardPlaceCorrection = null;
            _wasTakeAllActionRemoved = false;

            // On a game reset the dialog state, queued drops and backups are discarded, and no
            // drop is processed this frame.
            if (ResetGameSystem.NeedToReset)
            {
                IsInAskingTransferState = false;
                _actions.Clear();
                if (_backupActions != null)
                {
                    _backupActions.Clear();
                }

                return;
            }
            
            _callbacksInitializer.Check();

            // At most one drop is handled per frame; the rest wait in the queue.
            if (_actions.Count > 0)
            {
                var moveInfo = _actions.Dequeue();
                ExecuteMove(moveInfo);
            }
        }

        private void AddCallbacks()
        {
            // The key joins the local player id with the model's key, and RemoveCallbacks builds
            // the same string so that the two calls match.
            var callbackKey = PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey;
            GameLogicSelector.Model.AddCallback(callbackKey, OnActionsUpdated, false);
        }

        private void RemoveCallbacks()
        {
            var callbackKey = PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey;
            GameLogicSelector.Model.RemoveCallback(callbackKey, OnActionsUpdated);
        }

        /// <summary>
        /// While the dialog is open the visible action list is empty, so fresh server actions
        /// become the backup that is restored later. A null list becomes an empty backup.
        /// </summary>
        private void OnActionsUpdated(EventArgs args)
        {
            var actionsEventArgs = args as gameLogic.eventArgs.PlayerActionsEventArgs;

            if(IsInAskingTransferState)
                _backupActions = new List<ActionDescription>(actionsEventArgs.Actions ?? new List<ActionDescription>());
        }

        /// <summary>
        /// Takes the first action that moves the dropped card from the local hand zone to the
        /// dropped-on zone and acts on it according to NeedToClarifyMove; if no action matches, the
        /// drop is ignored. Move removes the action at i and sends it. Transfer saves and clears
        /// the whole list, then sends the action. TrumpMove and TrumpTransfer save and clear the
        /// list, then open the dialog.
        /// </summary>
        private void ExecuteMove(KeyValuePair<int, string> moveInfo)
        {
            // Check hand zone card (player move)
            var listAction = GameTableSystem.Instance.CardsName[moveInfo.Key];
            if (ServerTableInput.PlayerActions != null && ServerTableInput.PlayerActions.Count > 0)
            {
                for (int i = 0; i < ServerTableInput.PlayerActions.Count; i++)
                {
                    var playerAction = ServerTableInput.PlayerActions[i];
                    if (playerAction.ElementToMove != null)
                    {
                        if (playerAction.ElementToMove.Equals(listAction))
                        {
                            if (playerAction.ZoneFrom == GameTableSystem.Instance.PlayerHandZoneName
                                && playerAction.ZoneTo == moveInfo.Value
                                )
                            {
                                var action = NeedToClarifyMove(playerAction, ServerTableInput.PlayerActions);
                                // Clearing the list leaves no other action available while the
                                // drop is resolved. The forced call lets the TakeAll check run
                                // even though the list is now empty.
                                if (action == PlayerMoveCardAction.Transfer || action == PlayerMoveCardAction.TrumpTransfer || action == PlayerMoveCardAction.TrumpMove)
                                {
                                    _backupActions = new List<ActionDescription>(ServerTableInput.PlayerActions);
                                    ServerTableInput.PlayerActions.Clear();
                                    PredictiveDefenderRemoveTakeAllAction(true);
                                }

                                if(action == PlayerMoveCardAction.TrumpMove || action == PlayerMoveCardAction.TrumpTransfer)
                                {
                                    AskForTrumpTransfer(playerAction, action);
                                }
                                else
                                {
                                    if (action == PlayerMoveCardAction.Move)
                                    {
                                        // Only a plain Move removes its own entry; in the other
                                        // branches the list was already cleared.
                                        ServerTableInput.PlayerActions.RemoveAt(i);
                                    }
                                    SendAction(playerAction);
                                    PredictiveDefenderRemoveTakeAllAction();
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a local player whose first role is Defender, removes the TakeAll action once every
        /// cached table subzone has both positions filled, and raises WasTakeAllActionRemoved.
        /// Without forceRemoveInvoke it runs only when a TakeAll action is present. An empty
        /// subzone cache counts as fully filled.
        /// </summary>
        private void PredictiveDefenderRemoveTakeAllAction(bool forceRemoveInvoke = false)
        {
            var player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);
            if (player != null && player.Roles != null && player.Roles.Count > 0 && player.Roles[0] == RoleType.Defender)
            {
                ActionDescription takeAllAction = null;
                foreach(var action in ServerTableInput.PlayerActions)
                {
                    if(action.ActionType == "TakeAll")
                    {
                        takeAllAction = action;
                        break;
                    }
                }

                if(takeAllAction != null || forceRemoveInvoke)
                {
                    var alreadyBeatedAll = true;
                    foreach(var sz in GameTableSystem.Instance.TableSubzonesCache)
                    {
                        // Positions 0 and 1 hold card indexes, with -1 meaning empty; a single -1
                        // means the table is not fully covered.
                        if(sz.Value[0] == -1 || sz.Value[1] == -1)
                        {
                            alreadyBeatedAll = false;
                            break;
                        }
                    }

                    if(alreadyBeatedAll)
                    {
                        ServerTableInput.PlayerActions.Remove(takeAllAction);
                        _wasTakeAllActionRemoved = true;
                    }
                }
            }
        }

        /// <summary>
        /// Classifies a drop. The check applies only to a defender in a Transfer-kind room when
        /// some action targets the Table zone. A drop onto Table is Transfer, or TrumpTransfer if
        /// the card's Suit equals the model's Trump. A trump whose Value equals that of the first
        /// card in TableSubzone1 is TrumpMove, and everything else is Move. Example: with a seven
        /// in TableSubzone1, dropping the trump seven onto a subzone gives TrumpMove, and dropping
        /// it onto Table gives TrumpTransfer.
        /// </summary>
        private PlayerMoveCardAction NeedToClarifyMove(ActionDescription executableAction, List<ActionDescription> actions)
        {
            if (PlayerDataStorage.CurrentRoom != null &&  PlayerDataStorage.CurrentRoom.GameKind == GameKind.Transfer)
            {
                var player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);
                if (player.Roles.Count != 0 && player.Roles[0] == RoleType.Defender)
                {
                    if (actions.Any(a => a.ZoneTo == DurakZoneName.Table))
                    {
                        // проверка трансфер сейчас или не трансфер
                        if (executableAction.ZoneTo == DurakZoneName.Table)
                        {
                            return executableAction.ElementToMove.Parameters["Suit"] == GameLogicSelector.Model.Trump ? PlayerMoveCardAction.TrumpTransfer : PlayerMoveCardAction.Transfer;
                        }

                        //проверка на козыря
                        if (executableAction.ElementToMove.Parameters["Suit"] == GameLogicSelector.Model.Trump
                            && ServerTableInput.SubzonesDataCache.Count > 0
                            && ServerTableInput.SubzonesDataCache.ContainsKey("TableSubzone1")
                            && ServerTableInput.SubzonesDataCache["TableSubzone1"].Elements.Count > 0)
                        {
                            var card = ServerTableInput.SubzonesDataCache["TableSubzone1"].Elements[0].Parameters["Value"];
                            if (executableAction.ElementToMove.Parameters["Value"].Equals(card))
                            {
                                return PlayerMoveCardAction.TrumpMove;
                            }
                        }
                    }
                }
            }
            return PlayerMoveCardAction.Move;
        }

        /// <summary>
        /// Enters the dialog state and lets GameTableSystem ask the player; the callback resolves
        /// the parked drop.
        /// </summary>
        private void AskForTrumpTransfer(ActionDescription actionDescription, PlayerMoveCardAction originalPlayerAction)
        {
            IsInAskingTransferState = true;
            GameTableSystem.Instance.AskForTrumpTransfer(originalPlayerAction, result =>
            {
                // If the card is no longer known to the table, the saved actions are restored and
                // nothing is sent.
                if (!GameTableSystem.Instance.CardsIndexes.ContainsKey(actionDescription.ElementToMove.ToString()))
                {
                    ServerTableInput.PlayerActions.AddRange(_backupActions);
                    _backupActions.Clear();
                    IsInAskingTransferState = false;
                    return;
                }

                var cardPlaceIndex = GameTableSystem.Instance.CardsIndexes[actionDescription.ElementToMove.ToString()];

                switch (result)
                {
                    case AskTrumpTransferResult.Move:
                        // The card was dropped on Table but the player chose to beat: the actions
                        // are restored and the card returns to the hand zone.
                        if (originalPlayerAction == PlayerMoveCardAction.TrumpTransfer)
                        {
                            ServerTableInput.PlayerActions.AddRange(_backupActions);
                            _backupActions.Clear();
                            CardPlaceCorrection = new CardRelocationInfo(cardPlaceIndex, GameTableSystem.Instance.PlayerHandZoneName);
                        }
                        else
                        {
                            // The card was dropped on a subzone and the player confirmed beating,
                            // so the original subzone action is sent.
                            PredictiveDefenderRemoveTakeAllAction();
                            SendAction(actionDescription);
                        }
                        break;

                    case AskTrumpTransferResult.Transfer:
                        // The card was dropped on a subzone but the player chose to transfer. The
                        // saved list is searched for the same card's hand-to-Table action, which
                        // is sent with the card relocated to Table; if there is none, the actions
                        // are restored.
                        if (originalPlayerAction == PlayerMoveCardAction.TrumpMove)
                        {
                            var found = false;
                            for (var i = 0; i < _backupActions.Count; i++)
                            {
                                var playerAction = _backupActions[i];
                                if (playerAction.ElementToMove != null
                                    && playerAction.ZoneFrom == GameTableSystem.Instance.PlayerHandZoneName
                                    && playerAction.ZoneTo == DurakZoneName.Table
                                    && playerAction.ElementToMove.Equals(actionDescription.ElementToMove)
                                    )
                                {
                                    found = true;
                                    CardPlaceCorrection = new CardRelocationInfo(cardPlaceIndex, DurakZoneName.Table);
                                    SendAction(playerAction);
                                    break;
                                }
                            }

                            if (!found)
                            {
                                ServerTableInput.PlayerActions.AddRange(_backupActions);
                            }

                            _backupActions.Clear();
                        }
                        else
                        {
                            // The card was dropped on Table and the transfer was confirmed, so the
                            // original action is sent.
                            SendAction(actionDescription);
                        }
                        break;

                    // Cancel returns the card to the hand zone and puts all saved actions back.
                    case AskTrumpTransferResult.Cancel:
                        ServerTableInput.PlayerActions.AddRange(_backupActions);
                        _backupActions.Clear();
                        CardPlaceCorrection = new CardRelocationInfo(cardPlaceIndex, GameTableSystem.Instance.PlayerHandZoneName);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("result", result, null);
                }

                // Reached after every handled result; the default case throws before this point.
                IsInAskingTransferState = false;
            });
        }

        /// <summary>
        /// Logs the action id and reports the chosen action to the game controller.
        /// </summary>
        private void SendAction(ActionDescription actionDescription)
        {
            SyrinoLogger.Log("Send action: " + actionDescription.ActionId);
            GameLogicSelector.Controller.ActionCompleted(actionDescription);
        }
    }
}
