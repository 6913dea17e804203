/*
 * Turns game-model callbacks into a queue of card-move records and keeps shared static table state
 * for a Durak table. Once the callbacks initializer fires, handlers append ZoneData records to the
 * static ZonesData list for table setup, element moves, returns and game end. They also keep the
 * subzone cache, per-player ready flags and the local player's allowed actions up to date.
 * CheckMoveForActionAccordance tests a local drag against those actions and the attack and defence
 * rules. Setup, round-end and game-end coroutines each wait until CardsSystem reports the cards
 * still before calling back into the controller. Update clears the static state whenever
 * ResetGameSystem asks for a reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.GameMode;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using Assets.Scripts.Config;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.GameTableUI.Helpers;
using Assets.Scripts.GameTableUI.Systems;
using Assets.Scripts.PlayerData;
using Assets.ServerTimeService;
using GameTableCore.Systems;
using gameLogic.durak;
using gameLogic.eventArgs;
using model;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using SelsaVel.ObservableCollection;
using Zentenex.Helper;
using UnityEngine;

namespace GameTableCore.Inputs
{
    public class ServerTableInput : MonoBehaviour
    {
        #region Private Constant Fields

        /// <summary>
        /// Seconds of unscaled time that WaitCoroutine waits after the cards stop, before round-end
        /// or game-end handling goes on.
        /// </summary>
        private const float WaitCardTimeout = 0.5f;
        /// <summary>
        /// Key in Element.Parameters that DoesCardHaveAppropriateValue compares between the card
        /// being played and the cards on the table.
        /// </summary>
        private const string CardValueParameterName = "Value";
        /// <summary>
        /// Substring test: any entry of CardsToPlaces that contains this text counts as a card on
        /// the table.
        /// </summary>
        private const string TableZoneName = "Table";

        #endregion

        #region Private Static Fields

        /// <summary>
        /// Ready flags keyed by player id, static so every instance shares them. Unknown ids read
        /// as not ready. Cleared in Awake, on room exit, at table setup, at game end and on reset.
        /// </summary>
        private static readonly Dictionary<string, bool> _playerReady = new Dictionary<string, bool>();

        #endregion

        #region Public Structs

        /// <summary>
        /// One card-move record: how many cards go from which zone to which. The constructor sorts
        /// each end into opponent hand, local player zone or table subzone by matching the zone
        /// name against the local PlayerId.
        /// </summary>
        public struct ZoneData
        {
            #region Public Constructors

            public ZoneData(int cardsCount, string zoneFromName, string zoneToName, List<Element> cards, bool isReturning = false)
                : this()
            {
                CardsCount = cardsCount;
                ZoneToName = zoneToName;
                ZoneFromName = zoneFromName;
                Cards = cards;
                IsReturning = isReturning;

                // Deck or Trump as the source leaves every From flag false, and so does an empty
                // name. The flags exclude each other in order. If PlayerId is p1, a source ending
                // with the PlayerHand name and starting with p2 sets IsOpponentZoneFrom. Any
                // source starting with p1 sets IsPlayerHandFrom, even without the hand suffix.
                // Otherwise a name containing "Subzone" sets IsTableSubzoneFrom.
                if (zoneFromName != DurakZoneName.Deck && zoneFromName != DurakZoneName.Trump)
                {
                    IsOpponentZoneFrom = zoneFromName.EndsWith(DurakZoneName.PlayerHand) && !zoneFromName.StartsWith(PlayerDataStorage.PlayerId);

                    if (!IsOpponentZoneFrom)
                    {
                        IsPlayerHandFrom = zoneFromName.StartsWith(PlayerDataStorage.PlayerId);

                        if (!IsPlayerHandFrom)
                        {
                            IsTableSubzoneFrom = zoneFromName.Contains("Subzone");
                        }
                    }
                }

                // The destination uses the same order of tests, but Trash and Trump are the
                // excluded names here, not Deck.
                if (zoneToName != DurakZoneName.Trash && zoneToName != DurakZoneName.Trump)
                {
                    IsOpponentZoneTo = zoneToName.EndsWith(DurakZoneName.PlayerHand) && !zoneToName.StartsWith(PlayerDataStorage.PlayerId);

                    if (!IsOpponentZoneTo)
                    {
                        IsPlayerHandTo = zoneToName.StartsWith(PlayerDataStorage.PlayerId);
                    
                        if (!IsPlayerHandTo)
                        {
                            IsTableSubzoneTo = zoneToName.Contains("Subzone");
                        }
                    }
                }
            }

            #endregion

            #region Public Overriden Methods

            public override string ToString()
            {
                return string.Format("ZoneTo: {0}; ZoneFrom: {1}", ZoneToName, ZoneFromName);
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Given by the caller apart from Cards. For setup records it is the zone's element
            /// count at the moment the record was built.
            /// </summary>
            public int CardsCount { get; private set; }
            public string ZoneToName { get; private set; }
            public string ZoneFromName { get; private set; }
            public List<Element> Cards { get; private set; }
            public bool IsReturning { get; private set; }
            public bool IsOpponentZoneTo { get; private set; }
            public bool IsOpponentZoneFrom { get; private set; }
            public bool IsPlayerHandFrom { get; private set; }
            public bool IsPlayerHandTo { get; private set; }
            public bool IsTableSubzoneFrom { get; private set; }
            public bool IsTableSubzoneTo { get; private set; }

            #endregion
        }

        #endregion

        #region Private Static Fields

        /// <summary>
        /// Local wall-clock time strings in HH:mm:ss.fff form. They are written at table setup
        /// start and finish, and read only by GetDataInfo.
        /// </summary>
        private static string _lastSetupTableTime;
        private static string _lastSetupTableFinishedTime;

        #endregion

        #region Private Fields

        /// <summary>
        /// Its first action registers the model callbacks and its second removes them. Update calls
        /// Check on it every frame unless a reset is pending.
        /// </summary>
        private TableCallbacksInitializer _callbacksInitializer;

        #endregion
        
        #region Public Static Properties

        
        /// <summary>
        /// Records appended by the handlers below and replaced by a new list at each table setup.
        /// It stays null until the first setup, and the move handlers check for that.
        /// </summary>
        public static List<ZoneData> ZonesData { get; private set; }
        
        /// <summary>
        /// Table subzone name mapped to the Zone the server sent. OnTableSubzonesChanged keeps it
        /// in step with the Table zone's Subzones collection.
        /// </summary>
        public static Dictionary<string, Zone> SubzonesDataCache { get; private set; }

        /// <summary>
        /// Actions the server currently allows the local player. CheckMoveForActionAccordance
        /// refuses any move when this list is empty.
        /// </summary>
        public static List<ActionDescription> PlayerActions { get; private set; }
        public static List<FinishedPlayerInfo> FinishedPlayersInfo { get; private set; }
        
        /// <summary>
        /// Set at the end of a continued table setup. LateUpdate then sees it, and the next Update
        /// clears it together with ContinueGameData.
        /// </summary>
        public static bool IsContinue { get; private set; }
        /// <summary>
        /// Set once the callbacks are registered, and never set back to false in this class.
        /// </summary>
        public static bool WasInitialized { get; private set; }

        #endregion
        
        #region Public Static Methods

        /// <summary>
        /// A move passes only if some allowed action has the same card and exactly the same from
        /// and to zone names. Role rules come next: an attacker or thrower-in needs a matching card
        /// value and a defender with spare cards. A defender needs a subzone that is not already
        /// covered. Any other role, or no role at all, passes once an action matches.
        /// </summary>
        public static bool CheckMoveForActionAccordance(string zoneFrom, string zoneTo, int cardIndex)
        {
            if (PlayerActions == null || PlayerActions.Count == 0)
            {
                SyrinoLogger.LogWarning("Player doesn't have any actions to do.");
                return false;
            }

            // cardIndex is a key of CardsName. The same integer is the card's index into
            // CardsToPlaces.
            if (!GameTableSystem.Instance.CardsName.ContainsKey(cardIndex))
            {
                SyrinoLogger.LogWarning($"GameTableSystem.Instance.CardsName doesn't contains card index {cardIndex}.");
                return false;
            }

            Element card = GameTableSystem.Instance.CardsName[cardIndex];
            bool isCardCorrect = false;

            foreach (ActionDescription action in PlayerActions)
            {
                if (action.ElementToMove != null
                    && action.ElementToMove.Equals(card)
                    && action.ZoneFrom == zoneFrom 
                    && action.ZoneTo == zoneTo)
                {
                    isCardCorrect = true;
                    break;
                }
            }

            if (!isCardCorrect)
            {
                return false;
            }
            
            // Only the first entry in Roles counts. With no model or no roles the role is an empty
            // string, which matches none of the branches below.
            Player player = GameLogicSelector.IsModelInitialized ? GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId) : null;
            string playerRole = player != null && player.Roles.Count > 0 ? player.Roles[0] : string.Empty;

            if (playerRole == RoleType.Attacker || playerRole == RoleType.ThrowUp)
            {
                if (!DoesCardHaveAppropriateValue(card) || !HaveDefenderEnoughCards())
                {
                    return false;
                }
            }
            else if (playerRole == RoleType.Defender 
                && !IsTargetZoneAvailable(zoneTo))
            {
                // If already beated
                return false;
            }

            return true;
        }

        /// <summary>
        /// Goes through every card place. Each index i is the key of that card in CardsName. The
        /// card may go down when no card is on the table, or when some table card has an equal
        /// Value parameter. For example, with a 7 on the table another 7 passes and a 9 fails. A
        /// card missing the parameter on either side never matches.
        /// </summary>
        private static bool DoesCardHaveAppropriateValue(Element card)
        {
            bool isCardHaveAppropriateValue = false;
            bool isTableZoneEmpty = true;

            // Если карта подходит по значению хотя бы к одной карте на столе - то можем её положить.
            for (int i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; i++)
            {
                if (!GameTableSystem.Instance.CardsToPlaces[i].Contains(TableZoneName))
                {
                    continue;
                }

                isTableZoneEmpty = false;

                Element cardInTable = GameTableSystem.Instance.CardsName[i];

                if (card.Parameters.ContainsKey(CardValueParameterName)
                    && cardInTable.Parameters.ContainsKey(CardValueParameterName)
                    && card.Parameters[CardValueParameterName] == cardInTable.Parameters[CardValueParameterName])
                {
                    isCardHaveAppropriateValue = true;
                    break;
                }
            }

            return isTableZoneEmpty || isCardHaveAppropriateValue;
        }

        /// <summary>
        /// Counts every place whose name contains the defender's id as a defender card. Table
        /// places are grouped by their full name, and a place holding exactly one card counts as
        /// not beaten. The result is false with no defender, or when the local player is the
        /// defender.
        /// </summary>
        private static bool HaveDefenderEnoughCards()
        {
            List<Player> allPlayers = GameLogicSelector.IsModelInitialized ? GameLogicSelector.Model.GetAllPlayers() : new List<Player>();
            Player defender = allPlayers.Find(a => a.Roles.Count > 0 && a.Roles[0] == RoleType.Defender);
            int defenderCardsCount = 0;

            if (defender == null || defender.Id == PlayerDataStorage.PlayerId)
            {
                return false;
            }

            Dictionary<string, int> notBeatedCardsOnTable = new Dictionary<string, int>();
            for (int i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; i++)
            {
                string place = GameTableSystem.Instance.CardsToPlaces[i];

                if (place.Contains(defender.Id))
                {
                    defenderCardsCount++;
                }

                if (place.Contains(TableZoneName))
                {
                    if (!notBeatedCardsOnTable.ContainsKey(place))
                    {
                        notBeatedCardsOnTable.Add(place, 0);
                    }

                    notBeatedCardsOnTable[place]++;
                }
            }

            int notBeatedCardsCount = 0;
            foreach (var cardData in notBeatedCardsOnTable)
            {
                if (cardData.Value == 1)
                {
                    notBeatedCardsCount++;
                }
            }

            // Strict comparison. For example, a defender with 3 cards facing 1 unbeaten card
            // returns true. A defender with 2 cards facing 2 unbeaten cards returns false, which
            // blocks a third attack card.
            return defenderCardsCount > notBeatedCardsCount;
        }

        /// <summary>
        /// A subzone slot array uses -1 for an empty slot. The target is refused only when both of
        /// its first two slots hold card indexes. Unknown zones and arrays with fewer than two
        /// slots count as available.
        /// </summary>
        private static bool IsTargetZoneAvailable(string zoneTo)
        {
            Dictionary<string, int[]> tableSubzonesCache = GameTableSystem.Instance.TableSubzonesCache;

            if (tableSubzonesCache.ContainsKey(zoneTo)
                && tableSubzonesCache[zoneTo].Length >= 2
                && tableSubzonesCache[zoneTo][0] != -1
                && tableSubzonesCache[zoneTo][1] != -1)
            {
                return false;
            }

            return true;
        }

        public static bool IsPlayerReady(string playerId)
        {
            return _playerReady.ContainsKey(playerId) && _playerReady[playerId];
        }

        /// <summary>
        /// A subzone with exactly one element counts as not beaten. Empty subzones, subzones with
        /// two or more elements and an empty cache all give true.
        /// </summary>
        public static bool IsAllCardsBeatedOnTable()
        {
            foreach (var zoneData in SubzonesDataCache)
            {
                if (zoneData.Value.Elements.Count == 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each subzone becomes a property named after the subzone and holding its elements as a
        /// JArray. It sits next to the two setup timestamps.
        /// </summary>
        public static JObject GetDataInfo()
        {
            JObject dataCache = new JObject();
            foreach (var zoneData in SubzonesDataCache)
            {
                dataCache.Add(new JProperty(zoneData.Key, JsonParser.GetJArray(zoneData.Value.Elements)));
            }

            JObject res = new JObject
            {
                { "lastSetupTableTime", _lastSetupTableTime },
                { "lastSetupTableFinishedTime", _lastSetupTableFinishedTime },
                { "subzonesDataCache", dataCache }
            };

            return res;
        }

        #endregion

        #region Unity Lifecycle

        /// <summary>
        /// The static state outlives any single component, so every new instance clears or replaces
        /// it here first.
        /// </summary>
        private void Awake()
        {
            SubzonesDataCache = new Dictionary<string, Zone>();

            _playerReady.Clear();

            PlayerActions = new List<ActionDescription>(6);

            // Callbacks are registered before data receiving is unpaused, so events delivered
            // after the unpause reach these handlers. With saved continue data, that data is
            // replayed as a table setup instead of unpausing.
            _callbacksInitializer = new TableCallbacksInitializer(
                () =>
                {
                    SetupCallbacks();
                    WasInitialized = true;

                    if (PlayerDataStorage.ContinueGameData == null)
                    {
                        InstanceBase<MultiplayerModel>.Instance.ChangeDataReceivingState(isPaused: false);
                    }
                    else
                    {
                        // The saved data is passed as plain EventArgs, and OnTableSetupCompleted
                        // casts it to TableSetupFinishedEventArgs.
                        OnTableSetupCompleted(PlayerDataStorage.ContinueGameData);
                    }
                },
                () =>
                {
                    RemoveCallbacks();
                });
        }

        private void Update()
        {
            // A pending reset takes the whole frame, so the initializer is not checked and
            // IsContinue is not cleared until the reset finishes.
            if (ResetGameSystem.NeedToReset)
            {
                ResetData();
                return;
            }

            if (IsContinue)
            {
                IsContinue = false;
                PlayerDataStorage.ContinueGameData = null;
            }

            _callbacksInitializer.Check();
        }

        /// <summary>
        /// Asks GameTableSystem to place the card transforms in one frame and to hard-merge visual
        /// data to game data, in the frame a continued setup is published.
        /// </summary>
        private void LateUpdate()
        {
            if (IsContinue)
            {
                GameTableSystem.Instance.IsSetCardsTransformInOneFrame = true;
                GameTableSystem.Instance.IsHardMergeVisualDataToGameData = true;
            }
        }

        /// <summary>
        /// RemoveCallbacks dereferences GameLogicSelector.Model, so unregistering is skipped when
        /// no model exists.
        /// </summary>
        private void OnDestroy()
        {
            if (GameLogicSelector.IsModelInitialized)
            {
                RemoveCallbacks();
            }
        }

        #endregion

        #region Private Methods

        private void SetupCallbacks()
        {
            GameLogicSelector.Model.AddCallback(CallbackType.TableSetupFinished, OnTableSetupCompleted, isSingle: false);
            // Only ElementReturned is added as the single listener of its key. Its removal passes
            // null rather than the handler.
            GameLogicSelector.Model.AddCallback(CallbackType.ElementReturned, OnElementReturning, isSingle: true);
            GameLogicSelector.Model.AddCallback(CallbackType.ElementMoved, OnElementMoved, isSingle: false);
            // The key is the local player id joined to the model's ActionDescriptionCallbackKey,
            // so only the local player's action lists arrive here.
            GameLogicSelector.Model.AddCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsUpdated, isSingle: false);
            GameLogicSelector.Model.AddCallback(CallbackType.RoundEnded, OnRoundEnded, isSingle: false);
            GameLogicSelector.Model.AddCallback(CallbackType.GameEnded, OnGameEnded, isSingle: false);
            GameLogicSelector.Model.AddCallback("PlayerReady", OnPlayerIsReady, isSingle: false);
            GameLogicSelector.Model.AddCallback("NewPlayerAddedToRoom", OnPlayerAddedToRoom, isSingle: false);
            GameLogicSelector.Model.AddCallback("ExitRoom", OnPlayerExitFromRoom, isSingle: false);
            GameLogicSelector.Model.AddCallback("RoomUpdated", OnRoomUpdated, isSingle: false);
        }

        /// <summary>
        /// Mirrors SetupCallbacks. The action key is rebuilt from the current PlayerId, so it
        /// equals the registered key only while that id is unchanged.
        /// </summary>
        private void RemoveCallbacks()
        {
            GameLogicSelector.Model.RemoveCallback(CallbackType.TableSetupFinished, OnTableSetupCompleted);
            GameLogicSelector.Model.RemoveCallback(CallbackType.ElementReturned, null);
            GameLogicSelector.Model.RemoveCallback(CallbackType.ElementMoved, OnElementMoved);
            GameLogicSelector.Model.RemoveCallback(PlayerDataStorage.PlayerId + GameLogicSelector.Model.ActionDescriptionCallbackKey, OnActionsUpdated);
            GameLogicSelector.Model.RemoveCallback(CallbackType.RoundEnded, OnRoundEnded);
            GameLogicSelector.Model.RemoveCallback(CallbackType.GameEnded, OnGameEnded);
            GameLogicSelector.Model.RemoveCallback("PlayerReady", OnPlayerIsReady);
            GameLogicSelector.Model.RemoveCallback("NewPlayerAddedToRoom", OnPlayerAddedToRoom);
            GameLogicSelector.Model.RemoveCallback("ExitRoom", OnPlayerExitFromRoom);
            GameLogicSelector.Model.RemoveCallback("RoomUpdated", OnRoomUpdated);
        }

        /// <summary>
        /// Rebuilds the flags from scratch: every room player is set false, then every ready player
        /// is set true. A ready player missing from Players still gets an entry.
        /// </summary>
        private void OnRoomUpdated(EventArgs args)
        {
            RoomUpdatedEventArgs roomUpdatedEeventArgs = (RoomUpdatedEventArgs) args;

            _playerReady.Clear();
            foreach (Player player in roomUpdatedEeventArgs.Room.Players)
            {
                _playerReady[player.Id] = false;
            }

            foreach (Player player in roomUpdatedEeventArgs.ReadyPlayers)
            {
                _playerReady[player.Id] = true;
            }

            PlayerDataStorage.RoomIndex = roomUpdatedEeventArgs.RoomIndex;
        }

        private void OnPlayerExitFromRoom(EventArgs args)
        {
            _playerReady.Clear();
        }

        /// <summary>
        /// An existing flag is left as it is. The room index is stored only when the added player
        /// is the local one.
        /// </summary>
        private void OnPlayerAddedToRoom(EventArgs args)
        {
            NewPlayerAddedToRoomEventArgs playerAddedEeventArgs = (NewPlayerAddedToRoomEventArgs) args;
            string playerId = playerAddedEeventArgs.Player.Id;

            if (!_playerReady.ContainsKey(playerId))
            {
                _playerReady.Add(playerId, false);
            }
            
            if (playerId == PlayerDataStorage.PlayerId)
            {
                PlayerDataStorage.RoomIndex = playerAddedEeventArgs.Player.RoomIndex;
            }
        }

        /// <summary>
        /// Sets the flag even for an id that has no entry yet.
        /// </summary>
        private void OnPlayerIsReady(EventArgs args)
        {
            PlayerIsReadyToPlayEventArgs playerIsReadyEventArgs = (PlayerIsReadyToPlayEventArgs) args;

            _playerReady[playerIsReadyEventArgs.PlayerId] = true;
        }

        /// <summary>
        /// Deferred to a coroutine, so the game-end state is applied only after the cards stop
        /// moving.
        /// </summary>
        private void OnGameEnded(EventArgs args)
        {
            StartCoroutine(EndGameCoroutine(args));
        }

        /// <summary>
        /// While the transfer question is pending the update is dropped, and the previous actions
        /// stay. A null Actions list becomes an empty list, and the copy keeps the event's own list
        /// separate.
        /// </summary>
        private void OnActionsUpdated(EventArgs args)
        {
            PlayerActionsEventArgs playerActionsEventArgs = args as PlayerActionsEventArgs;

            if (!InputReceiverSystem.IsInAskingTransferState)
            {
                PlayerActions = new List<ActionDescription>(playerActionsEventArgs.Actions ?? new List<ActionDescription>());

                if (GameTableSystem.Instance.HaveTransfer())
                {
                    // Default of 1.5 seconds. The config holds milliseconds in its first entry, so
                    // "1200" gives 1.2 seconds. The result is stored as an absolute unscaledTime
                    // deadline.
                    float zoneShowTimeout = 1.5f;
                    if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("TransferZoneShowTimeout"))
                    {
                        zoneShowTimeout = InstanceBase<ConfigManager>.Instance.ServerConfigs["TransferZoneShowTimeout"][0].ToInt() / 1000.0f;
                    }

                    GameTableSystem.Instance.TransferZoneAppearTimeout = Time.unscaledTime + zoneShowTimeout;
                }
            }
        }

        /// <summary>
        /// The start is taken from the server clock so the controller gets the elapsed setup time.
        /// Both coroutines start at once: one converts the zones and the other waits for the cards
        /// to settle.
        /// </summary>
        private void OnTableSetupCompleted(EventArgs args)
        {
            long beginTableSetupTime = InstanceBase<ServerTimeTimer>.Instance.CurrentUnixTime;
            TableSetupFinishedEventArgs tableSetupFinishedEventArgs = (TableSetupFinishedEventArgs)args;

            StartCoroutine(SetZonesDataFromServer(tableSetupFinishedEventArgs));
            StartCoroutine(WaitForTableSetupCompleted(tableSetupFinishedEventArgs.State, beginTableSetupTime));
        }

        private IEnumerator SetZonesDataFromServer(TableSetupFinishedEventArgs e)
        {
            _lastSetupTableTime = DateTime.Now.ToString("HH:mm:ss.fff");
            FinishedPlayersInfo = null;
            _playerReady.Clear();

            // A continued game first asks for a table reset. It waits at least one frame and then
            // until Update's ResetData has run and the reset flag clears.
            if (e.IsContinue)
            {
                ResetGameSystem.Reset(ResetGameSystem.ResetType.Table);
                yield return null;

                while (ResetGameSystem.NeedToReset)
                {
                    yield return null;
                }
            }

            List<ZoneData> zonesData = new List<ZoneData>();
            
            // zone data from server is sorted in a single step here
            // there can be x2 more elements in ZonesData than in source zone e.State.Zones 
            // but the main goal is to convert cards positions propely
            foreach (Zone zone in e.State.Zones)
            {
                // Sorts only the first zone named as the local hand, by insertion. Each element
                // goes in before the first card already placed for which the comparer, given that
                // card and the new one, returns below zero. If there is no such card it goes at
                // the end.
                if (zone.Name.Equals(GameTableSystem.Instance.PlayerHandZoneName))
                {
                    List<Element> cards = new List<Element>();

                    foreach (Element element in zone.Elements)
                    {
                        bool isCardInserted = false;

                        for (int i = 0; i < cards.Count; i++)
                        {
                            if (GameTableSystem.Instance.CardsInHandComparer(cards[i], element) < 0)
                            {
                                isCardInserted = true;
                                cards.Insert(i, element);
                                break;
                            }
                        }

                        if (!isCardInserted)
                        {
                            cards.Add(element);
                        }
                    }

                    // The sorted order is written back into the server's own list, so the ZoneData
                    // built from this zone below carries the sorted cards.
                    zone.Elements.Clear();
                    zone.Elements.AddRange(cards);
                    break;
                }
            }
            
            // Every zone except Deck and Table becomes a record coming from Deck. Its Cards is the
            // zone's own Elements list, not a copy.
            foreach (Zone zone in e.State.Zones)
            {
                if (zone.Name == DurakZoneName.Deck || zone.Name == DurakZoneName.Table)
                {
                    continue;
                }
                
                zonesData.Add(new ZoneData(zone.Elements.Count, DurakZoneName.Deck, zone.Name, zone.Elements));
            }

            // Table subzones are dealt from Deck in the same way, which is why ZonesData can hold
            // more records than State.Zones.
            foreach (Zone zone in e.State.TableSubzones)
            {
                zonesData.Add(new ZoneData(zone.Elements.Count, DurakZoneName.Deck, zone.Name, zone.Elements));
            }

            Zone tableZone = GameLogicSelector.Model.GetZoneByName(DurakZoneName.Table);
            if (tableZone != null)
            {
                tableZone.Subzones.Clear();
                // The handler is subscribed before the Adds, so each subzone also reaches
                // SubzonesDataCache through OnTableSubzonesChanged. The direct assignment below
                // covers the case with no Table zone.
                tableZone.Subzones.CollectionChanged += OnTableSubzonesChanged;

                foreach (Zone subzone in e.State.TableSubzones)
                {
                    SubzonesDataCache[subzone.Name] = subzone;
                    tableZone.Subzones.Add(subzone);
                }
            }

            // The new list is published only after all setup records are in it. Until then the
            // move handlers keep writing to the previous list, or return early if it is null.
            ZonesData = zonesData;
            IsContinue = e.IsContinue;

            if (IsContinue)
            {
                MessageSystem.UpdatePlayersStatesMessages();
            }

            // From here OnElementMoved and OnElementReturning stop ignoring events.
            AuthCheckSystem.IsWaitingForContinueGameData = false;
        }

        /// <summary>
        /// Skips two frames, then polls until the cards are still. It stamps the finish time and
        /// reports the elapsed server time to the controller.
        /// </summary>
        private IEnumerator WaitForTableSetupCompleted(GameDataState state, long tableSetupBeginTime)
        {
            yield return null;
            yield return null;

            while (!CardsSystem.IsCardDontMove)
            {
                yield return null;
            }

            _lastSetupTableFinishedTime = DateTime.Now.ToString("HH:mm:ss.fff");
            GameLogicSelector.Controller.FinishTableCreation(state, InstanceBase<ServerTimeTimer>.Instance.CurrentUnixTime - tableSetupBeginTime);
        }

        private void OnElementMoved(EventArgs args)
        {
            // Moves are dropped while continue data is awaited or before the first setup has
            // created the list.
            if (AuthCheckSystem.IsWaitingForContinueGameData || ZonesData == null)
            {
                return;
            }

            ElementMovedEventArgs elementMovedEventArgs = args as ElementMovedEventArgs;
            
            SyrinoLogger.Log("Move element: " + elementMovedEventArgs.Element);

            ZonesData.Add(new ZoneData(1, elementMovedEventArgs.ZoneFrom,
                elementMovedEventArgs.ZoneTo, new List<Element> {elementMovedEventArgs.Element}));
        }

        private void OnElementReturning(EventArgs args)
        {
            if (AuthCheckSystem.IsWaitingForContinueGameData || ZonesData == null)
            {
                return;
            }

            ElementMovedEventArgs elementMovedEventArgs = (ElementMovedEventArgs) args;

            // Only returns caused by the local player's own moves are queued.
            if (elementMovedEventArgs.Author != PlayerDataStorage.PlayerId)
            {
                return;
            }

            var zoneTo = elementMovedEventArgs.ZoneTo;
            // For this value, the card's current place is found through CardsIndexes, keyed by the
            // element's ToString, and then CardsToPlaces.
            if (zoneTo == "InvalidZoneTo")
            {
                var gameTableSystem = GameTableSystem.Instance;
                var indexInTable = gameTableSystem.CardsIndexes[elementMovedEventArgs.Element.ToString()];
                zoneTo = gameTableSystem.CardsToPlaces[indexInTable];
            }

            // The event's destination becomes the record's source. The card goes back to the local
            // hand, marked as returning.
            ZonesData.Add(new ZoneData(1, 
                zoneTo,
                GameTableSystem.Instance.PlayerHandZoneName, 
                new List<Element> {elementMovedEventArgs.Element}, 
                isReturning: true));
        }

        /// <summary>
        /// Additions are applied before removals. A zone name that is both added and removed in one
        /// event ends up absent.
        /// </summary>
        private void OnTableSubzonesChanged(object sender, ChangedEventArgs<Zone> e)
        {
            if (e.NewElements != null)
            {
                foreach (Zone element in e.NewElements)
                {
                    SubzonesDataCache[element.Name] = element;
                }
            }

            if (e.OldElements != null)
            {
                foreach (Zone element in e.OldElements)
                {
                    SubzonesDataCache.Remove(element.Name);
                }
            }
        }

        private void OnRoundEnded(EventArgs obj)
        {
            gameLogic.eventArgs.StringDataEventArgs eventArgs = obj as gameLogic.eventArgs.StringDataEventArgs;

            // The controller is told at once. The cache cleanup and the preparations-finished call
            // wait in the coroutine until the cards have settled.
            GameLogicSelector.Controller.EndRound(eventArgs.Data);

            StartCoroutine(EndRoundCoroutine(eventArgs.Data));
        }

        private IEnumerator EndRoundCoroutine(string roundEndedReason)
        {
            yield return null;
            yield return null;

            while (!CardsSystem.IsCardDontMove)
            {
                yield return null;
            }

            // On a transfer the table cards stay, so the subzone caches are kept. Any other reason
            // clears both caches.
            if (!roundEndedReason.Equals(gameLogic.durak.RoundEndedReason.DefenderTransferCards))
            {
                SubzonesDataCache.Clear();
                GameTableSystem.Instance.ClearSubzonesCache();
            }

            yield return WaitCoroutine();

            // Called only after the cards are still and the extra 0.5 seconds have passed.
            GameLogicSelector.Controller.EndRoundPreparationsFinished();
        }

        private IEnumerator EndGameCoroutine(EventArgs args)
        {
            yield return null;
            yield return null;

            while (!CardsSystem.IsCardDontMove)
            {
                yield return null;
            }

            yield return WaitCoroutine();

            gameLogic.eventArgs.GameEndedEventArgs gameEndedEventArgs = (gameLogic.eventArgs.GameEndedEventArgs) args;

            Zone tableZone = GameLogicSelector.Model.GetZoneByName(DurakZoneName.Table);
            if (tableZone != null)
            {
                // Unsubscribed so later changes to the Table subzones no longer touch
                // SubzonesDataCache.
                tableZone.Subzones.CollectionChanged -= OnTableSubzonesChanged;
            }

            if (GameTableSystem.Instance.CardsName.Count > 0)
            {
                // Every known card is queued to Trash with an empty source name. An empty name
                // sets none of the From flags in ZoneData.
                ZonesData.Add(new ZoneData(GameTableSystem.Instance.CardsName.Count, string.Empty, DurakZoneName.Trash,
                                        GameTableSystem.Instance.CardsName.Values.ToList()));
            }

            _playerReady.Clear();
            FinishedPlayersInfo = gameEndedEventArgs.PlayersInfo;
            PlayerActions?.Clear();

            GameTableSystem.Instance.ClearSubzonesCache();
        }

        /// <summary>
        /// Uses unscaled time, so timeScale has no effect. It waits at least one frame. At 60 fps
        /// the 0.5 seconds take about 30 frames.
        /// </summary>
        private IEnumerator WaitCoroutine()
        {
            float time = 0.0f;
            
            while (time < WaitCardTimeout)
            {
                yield return null;
                time += Time.unscaledDeltaTime;
            }
        }

        /// <summary>
        /// Runs every frame while a reset is pending. The collections are emptied rather than set
        /// to null, so later null checks on them still see a list.
        /// </summary>
        private void ResetData()
        {
            SubzonesDataCache.Clear();

            _playerReady.Clear();

            PlayerActions?.Clear();
            FinishedPlayersInfo?.Clear();
            PlayerDataStorage.LastRoomId = null;

            ZonesData?.Clear();
        }

        #endregion
    }
}
