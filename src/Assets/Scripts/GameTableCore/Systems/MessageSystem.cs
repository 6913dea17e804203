/*
 * Routes table chat messages (smiles, text and action labels) between the local player, the game
 * server and per-player message components. An outgoing message passes the checks in
 * TryToSendSmile and becomes a JSON object with TYPE, MESSAGE and ROUND. SendSmile raises
 * MessageSelected, activates the matching components locally through OnMessageInvoke and, for the
 * local player only, sends the JSON to the server. Messages from other players come back through
 * OnReceiveMessage and take the same activation path. Components live in a static dictionary keyed
 * by player id. Action-type components are hidden on round change, action updates, moves to the
 * table, another player's timer start and game end.
 */
using System;
using System.Collections.Generic;
using Assets.GameMode;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.Logs;
using Assets.Scripts.MessageComponents;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Messages;
using Assets.Scripts.UI.Views.Lobby.Collections;
using Assets.Scripts.UI.Views.Table.Activity.SmaileActivity;
using Assets.Scripts.UI.Views.Table.Activity.Smailes;
using GameTableCore.Inputs;
using GameTableCore.Systems;
using gameLogic.eventArgs;
using model;
using Zentenex.Architecture.BaseClasses;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.GameTableCore.Systems
{
    public class MessageSystem : InstanceBase<MessageSystem>, IInternalMessageSystem
    {
        /// <summary>
        /// Static, so registrations are shared by every instance. Each list keeps insertion order
        /// and is walked in that order by the activate and hide methods; 6 is only the initial
        /// capacity, and OnDisable clears the whole registry.
        /// </summary>
        private static readonly Dictionary<string, LinkedList<IMessageComponent>> MessageComponents
            = new Dictionary<string, LinkedList<IMessageComponent>>(6);

        /// <summary>
        /// Static and rebuilt on every OnEnable, from the "SmilesAntispam" server config when
        /// configs are loaded or from null otherwise.
        /// </summary>
        private static MessageSendCooldown _cooldownController;

        /// <summary>
        /// Set to -1 on enable, so the first Update with a model hides Action components unless the
        /// round is itself -1.
        /// </summary>
        private int _lastRound;
        private TableCallbacksInitializer _callbacksInitializer;
        private Dictionary<string, bool> _playersTimerActivityCache;

        /// <summary>
        /// Raised by SendSmile for every non-null model, including local-only ones, before local
        /// activation and before the server send.
        /// </summary>
        public static event Action<IMessageModel> MessageSelected; 

        public static bool TryToSendSmile<TSmileModel>(TSmileModel smileModel, bool isLocal = false)
            where TSmileModel : IMessageModel
        {
            // Sends as the local player, so a non-local send also goes to the server.
            return TryToSendSmile(PlayerDataStorage.PlayerId, smileModel, isLocal);
        }

        public static bool TryToSendSmile<TSmileModel>(string playerId, TSmileModel smileModel, bool isLocal = false)
            where TSmileModel : IMessageModel
        {
            // Rejects a null model, a call before the recorded last send time, an uninitialized
            // model unless isLocal (&& binds tighter than ||), and a cooldown refusal.
            // Short-circuiting means TrySendNextMessage runs only when every earlier check passed.
            if (smileModel == null || Time.time < SmilesHistory.LastSmileSendTime ||
                !GameLogicSelector.IsModelInitialized && !isLocal || !_cooldownController.TrySendNextMessage())
            {
                return false;
            }

            // Analytics and history are updated before the send, and only for sends that passed
            // the checks.
            AnalyticsManager.Instance.SendSmileInfo(smileModel.Name);

            SmilesHistory.SendToHistory(smileModel);
            SendSmile(playerId, smileModel, isLocal);

            return true;
        }

        public static void SetComponent(string id, IMessageComponent component)
        {
            // A new id gets an empty list, so IsOverride is not checked there. For an existing id,
            // an override component first removes every registered component of its type. Adding
            // the same instance twice stores it twice.
            if (!MessageComponents.ContainsKey(id))
            {
                MessageComponents[id] = new LinkedList<IMessageComponent>();
            }
            else if (component.IsOverride)
            {
                RemoveComponent(id, component.Type);
            }

            component.Owner = id;
            MessageComponents[id].AddLast(component);
        }

        /// <summary>
        /// Owner is cleared even when the instance is not in the list. LinkedList.Remove(T) drops
        /// only the first occurrence.
        /// </summary>
        public static void RemoveComponent(string id, IMessageComponent component)
        {
            if (!MessageComponents.ContainsKey(id))
            {
                return;
            }

            component.Owner = null;
            MessageComponents[id].Remove(component);
        }

        public static void RemoveComponent(string id, TypeMessage typeComponent)
        {
            if (!MessageComponents.ContainsKey(id))
            {
                return;
            }

            var components = MessageComponents[id];
            for (var node = components.First; node != null;)
            {
                // Next is read before Remove, because a removed node no longer links to its
                // neighbours and the loop would stop early.
                var nextNode = node.Next;
                var component = node.Value;
                if (component.Type == typeComponent)
                {
                    component.Owner = null;
                    components.Remove(node);
                }
                node = nextNode;
            }
        }

        /// <summary>
        /// Builds a text message name from each player's state. Example: a passing player gets
        /// "PASS_1" when all table cards are beaten, else "PASS_2"; TakeAll gives "TAKEALL". It
        /// then activates that message's components for the player in the current round. Players
        /// with a first role of Pending, or in any other state, get nothing.
        /// </summary>
        public static void UpdatePlayersStatesMessages()
        {
            var players = GameTableSystem.Instance.PlayersData;

            foreach (var player in players)
            {
                var smileModelIdToTell = string.Empty;

                if (player.Roles.Count > 0)
                {
                    if (player.Roles[0] == RoleType.Pending)
                    {
                        continue;
                    }
                }

                if (player.State == StateType.Pass)
                {
                    smileModelIdToTell =
                        $"PASS_{(ServerTableInput.IsAllCardsBeatedOnTable() ? '1' : '2')}";
                }
                else if (player.State == StateType.TakeAll)
                {
                    smileModelIdToTell = "TAKEALL";
                }

                if (!string.IsNullOrEmpty(smileModelIdToTell))
                {
                    var message = CollectionsFacade.GetItemByName<TextMessageModel>(smileModelIdToTell);
                    ((IInternalMessageSystem)Instance).ActivateComponentsByType(player.Id, message.Type, GameLogicSelector.Model.Round, message.Name);
                }
            }
        }

        public override void Init()
        {
            // The initializer is given the subscribe and unsubscribe methods. Update calls its
            // Check every frame.
            _callbacksInitializer = new TableCallbacksInitializer(AddCallbacks, RemoveCallbacks);
            _playersTimerActivityCache = new Dictionary<string, bool>();
        }

        private void OnEnable()
        {
            _lastRound = -1;
            if (ConfigManager.IsInitialized)
            {
                var serverConfigs = ConfigManager.Instance.ServerConfigs;
                // Only the first element of the config entry is used. A missing key gives the
                // cooldown null.
                var json = serverConfigs.ContainsKey("SmilesAntispam") ? serverConfigs["SmilesAntispam"][0] : null;
                _cooldownController = new MessageSendCooldown(json);
            }
            else
            {
                _cooldownController = new MessageSendCooldown(null);
            }
            
            // Does nothing if the model is not initialized yet.
            AddCallbacks();
        }

        private void Update()
        {
            // While a reset is pending, every frame runs OnGameEnded and skips callback checks and
            // round tracking.
            if (ResetGameSystem.NeedToReset)
            {
                OnGameEnded(EventArgs.Empty);
                return;
            }

            _callbacksInitializer.Check();

            // Reacts once per round change. Example: the round going from 3 to 4 hides Action
            // components for every registered player, then nothing more until the round changes
            // again.
            if (!GameLogicSelector.IsModelInitialized || _lastRound == GameLogicSelector.Model.Round)
            {
                return;
            }

            _lastRound = GameLogicSelector.Model.Round;

            foreach (var playerId in MessageComponents.Keys)
            {
                ((IInternalMessageSystem)this).HideComponentsByType(playerId, TypeMessage.Action);
            }
        }

        private void OnDisable()
        {
            // Without a model, nothing is unsubscribed and the static registry keeps its
            // components.
            if (!GameLogicSelector.IsModelInitialized)
            {
                return;
            }

            GameLogicSelector.Model.RemoveCallback(CallbackType.MessageSended, OnReceiveMessage);
            MessageComponents.Clear();
        }

        private void AddCallbacks()
        {
            if (!GameLogicSelector.IsModelInitialized)
            {
                return;
            }
            GameLogicSelector.Model.AddCallback(CallbackType.MessageSended, OnReceiveMessage);
            GameLogicSelector.Model.AddCallback(CallbackType.GameEnded, OnGameEnded, false);
            // The key is the local player id plus the model's key, so only the local player's
            // action updates arrive here.
            GameLogicSelector.Model.AddCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsUpdated, false);
            GameLogicSelector.Model.AddCallback(CallbackType.ElementMoved, OnElementMoved);
            GameLogicSelector.Model.AddCallback("PlayerTimerStarted", OnPlayerTimerStarted);
        }

        private void RemoveCallbacks()
        {
            if (!GameLogicSelector.IsModelInitialized)
            {
                return;
            }
            GameLogicSelector.Model.RemoveCallback(CallbackType.MessageSended, OnReceiveMessage);
            GameLogicSelector.Model.RemoveCallback(CallbackType.GameEnded, OnGameEnded);
            GameLogicSelector.Model.RemoveCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsUpdated);
            GameLogicSelector.Model.RemoveCallback(CallbackType.ElementMoved, OnElementMoved);
            GameLogicSelector.Model.RemoveCallback("PlayerTimerStarted", OnPlayerTimerStarted);                
        }

        private void OnActionsUpdated(EventArgs args)
        {
            // A non-empty action list hides the local player's Action components. An empty or null
            // list leaves them shown.
            var actionsEventArgs = args as PlayerActionsEventArgs;

            if (actionsEventArgs.Actions != null && actionsEventArgs.Actions.Count > 0)
            {
                ((IInternalMessageSystem)this).HideComponentsByType(PlayerDataStorage.PlayerId, TypeMessage.Action);
            }
        }

        private void OnElementMoved(EventArgs args)
        {
            var moveEventArgs = args as ElementMovedEventArgs;

            // Any destination zone whose name contains "TableSubzone" hides the moving author's
            // Action components.
            if (moveEventArgs.ZoneTo.Contains("TableSubzone"))
            {
                ((IInternalMessageSystem)this).HideComponentsByType(moveEventArgs.Author, TypeMessage.Action);
            }
        }

        private void OnPlayerTimerStarted(EventArgs args)
        {
            var stringArgs = args as StringDataEventArgs;

            // The timer-start payload is a player id. The local player's own timer start hides
            // nothing.
            if (!stringArgs.Data.Equals(PlayerDataStorage.PlayerId))
            {
                ((IInternalMessageSystem)this).HideComponentsByType(stringArgs.Data, TypeMessage.Action);
            }
        }

        /// <summary>
        /// An unknown id is a no-op. Each component of the requested type is activated with this
        /// system, the message token and the round.
        /// </summary>
        void IInternalMessageSystem.ActivateComponentsByType(string id, TypeMessage typeComponent, int round, JToken message)
        {
            if (!MessageComponents.ContainsKey(id))
            {
                return;
            }

            var components = MessageComponents[id];
            for (var node = components.First; node != null; node = node.Next)
            {
                var component = node.Value;
                if (component.Type == typeComponent)
                {
                    component.Activate(this, message, round);
                }
            }
        }

        void IInternalMessageSystem.HideComponentsByType(string id, TypeMessage typeComponent)
        {
            if (!MessageComponents.ContainsKey(id))
            {
                return;
            }

            var components = MessageComponents[id];
            for (var node = components.First; node != null; node = node.Next)
            {
                var component = node.Value;
                if (component.Type == typeComponent)
                {
                    component.Hide(this);
                }
            }
        }

        private static void OnMessageInvoke(string id, JObject messageData)
        {
            // Static, so it must check for a live instance before activating.
            if (!IsInitialized)
            {
                return;
            }

            // TYPE arrives as an integer and is cast to the enum; ROUND goes through ToInt.
            var typeComponent = (TypeMessage)(int)messageData["TYPE"];

            ((IInternalMessageSystem)Instance).ActivateComponentsByType(id, typeComponent, messageData["ROUND"].ToInt(), 
                messageData["MESSAGE"]);
        }

        private static JObject GetJsonMessage(IMessageModel model)
        {
            // Stamps the sender's current round, which the receiver uses in place of its own.
            return new JObject
            {
                { "TYPE", (int)model.Type},
                { "MESSAGE", model.Name },
                { "ROUND", GameLogicSelector.Model.Round}
            };
        }

        public static void SendSmile(string id, IMessageModel smileModel, bool isLocal)
        {
            if (smileModel == null)
            {
                return;
            }

            var messageData = GetJsonMessage(smileModel);

            MessageSelected?.Invoke(smileModel);

            // The local display runs before the server send, so the sender sees the message even
            // if sending fails.
            OnMessageInvoke(id, messageData);

            // Messages sent for another player's id, or with isLocal, are shown locally only. The
            // server gets compact, unindented JSON.
            if (!isLocal && id == PlayerDataStorage.PlayerId)
            {
                GameLogicSelector.Controller.SendMessageToServer(messageData.ToString(Newtonsoft.Json.Formatting.None), 
                    GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId));
            }
        }

        private void OnReceiveMessage(EventArgs args)
        {
            var sendMessageEventArgs = (SendMessageEventArgs)args;

            if (!ValidateEventArgs(sendMessageEventArgs))
            {
                return;
            }

            var playerId = sendMessageEventArgs.Player.Id;

            // The local player's own messages are skipped because SendSmile already showed them.
            // Players with no registered components are skipped before any parsing.
            if (playerId == PlayerDataStorage.PlayerId || !MessageComponents.ContainsKey(playerId))
            {
                return;
            }

            JObject messageData;
            // Malformed JSON is logged with the raw text and dropped, without activating anything.
            try
            {
                messageData = JObject.Parse(sendMessageEventArgs.Message);
            }
            catch (Exception ex)
            {
                RemoteLogger.Instance.LogMessage("on_receive_message", $"Error: {ex.Message}; Message: {sendMessageEventArgs.Message}");
                return;
            }

            OnMessageInvoke(playerId, messageData);
        }

        private bool ValidateEventArgs(SendMessageEventArgs e)
        {
            // Both checks log under the same key and reject the event before the player id is
            // used.
            if (e.Player == null)
            {
                RemoteLogger.Instance.LogMessage("on_receive_message", "error e.Player = null");
                return false;
            }

            if (string.IsNullOrEmpty(e.Player.Id))
            {
                RemoteLogger.Instance.LogMessage("on_receive_message", "error e.Player.Id = null");
                return false;
            }

            return true;
        }

        private void OnGameEnded(EventArgs obj)
        {
            _playersTimerActivityCache.Clear();
            
            foreach (var messages in MessageComponents)
            {
                foreach (var messageComponent in messages.Value)
                {
                    // AnimateSmile and TextSmilie components are left visible at game end. All
                    // others are hidden with a null caller instead of this system.
                    if (messageComponent.Type == TypeMessage.AnimateSmile
                        || messageComponent.Type == TypeMessage.TextSmilie)
                    {
                        continue;
                    }

                    messageComponent.Hide(null);
                }
            }
        }
    }
}
