/*
 * Holds the card-table state that the table systems share, as a singleton reached through
 * Instance. Awake picks a live data source and input merger when the multiplayer model is
 * initialized; otherwise it picks test ones and creates an EventSystem. ResetData then fills the
 * card maps from the source. Update lets the merger combine inputs every frame, or rebuilds the
 * data when a game reset is pending. The two flags that ResetData raises are cleared in
 * LateUpdate, and most other members forward to the data source, the maps or the trump-dialog
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.GameTableCore.TableDataStrategy;
using Assets.Scripts.GameTableUI.Helpers;
using gameLogic;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameTableCore.Systems
{
    public class GameTableSystem : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; any later instance removes itself.
        /// </summary>
        private static GameTableSystem _instance;

        public static Dictionary<int, string> TestInput;

        private ITableData _tableData;
        private GameTableCore.MergeInputsStrategy.IInputsMerger _inputsMerger;

        public bool IsTestData { get; private set; }

        /// <summary>
        /// One place name per entry, taken from the data source as is.
        /// </summary>
        public string[] CardsToPlaces { get; private set; }
        /// <summary>
        /// Card index to element, copied from the data source's map in ResetData.
        /// </summary>
        public Dictionary<int, model.Element> CardsName { get; private set; }
        /// <summary>
        /// Element string (ToString) to card index; InputReceiverSystem looks cards up by this key.
        /// </summary>
        public Dictionary<string, int> CardsIndexes { get; private set; }
        public Dictionary<string, int> CardsCountInPlaces { get; private set; }
        /// <summary>
        /// Two card positions per table subzone, with -1 meaning empty; ResetData recreates it
        /// empty.
        /// </summary>
        public Dictionary<string, int[]> TableSubzonesCache { get; private set; }

        public List<model.Player> PlayersData
        {
            // Never returns null: a missing list becomes a new empty one.
            get { return _tableData.Players ?? new List<model.Player>(); }
        }

        public int MaxPlayerCount
        {
            get { return _tableData.MaxPlayersCount; }
        }

        public MultiplayerGameState GameState
        {
            get { return _tableData.GameState; }
        }

        /// <summary>
        /// Both flags are raised by ResetData and cleared in LateUpdate, so after a reset they hold
        /// for the rest of that frame.
        /// </summary>
        public bool IsSetCardsTransformInOneFrame { get; set; }
        public bool IsHardMergeVisualDataToGameData { get; set; }

        public bool TestHard = false;
        public bool HaveTransferTest;

        public float TransferZoneAppearTimeout { get; set; }
        /// <summary>
        /// Receives the drop kind and a callback to invoke with the player's choice.
        /// </summary>
        public Action<InputReceiverSystem.PlayerMoveCardAction, Action<AskTrumpTransferResult>> AskForTrumpTransferFunc { get; set; }

        public static GameTableSystem Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            if (Instance == null)
            {
                _instance = this;
            }
            else
            {
                Debug.LogError("GameTableSystem can be created ones");
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);
                return;
            }
            
            if (InstanceBase<MultiplayerModel>.IsInitialized)
            {
                _tableData = new TableData();
                _inputsMerger = new MergeInputsStrategy.InputsMerger(_tableData);
                IsTestData = false;
            }
            else 
            {
                // Without the multiplayer model the table runs on test data, and an EventSystem
                // with a standalone input module is created for UI input.
                new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
                _tableData = new TestTableData();
                _inputsMerger = new MergeInputsStrategy.TestInputsMerger(_tableData);
                IsTestData = true;
            }
            ResetData();
        }

        private void Update()
        {
            // A pending reset rebuilds the data instead of merging this frame.
            if (ResetGameSystem.NeedToReset)
            {
                ResetData();
                return;
            }

            _inputsMerger.MergeData();
        }

        private void LateUpdate()
        {
            if (IsSetCardsTransformInOneFrame)
            {
                IsSetCardsTransformInOneFrame = false;
            }
            if (IsHardMergeVisualDataToGameData)
            {
                IsHardMergeVisualDataToGameData = false;
            }
        }

        /// <summary>
        /// Replaces both caches, takes fresh maps from the data source and copies its dictionaries
        /// into new ones, so later edits leave the source's maps alone. CardsToPlaces keeps the
        /// source array itself. The merger is reset afterwards, and both one-frame flags are
        /// raised.
        /// </summary>
        public void ResetData()
        {
            TableSubzonesCache = new Dictionary<string, int[]>();
            CardsCountInPlaces = new Dictionary<string, int>();

            _tableData.Init(out var cardsToPlaces, out var cardsName, out var cardsIndexes);
            CardsToPlaces = cardsToPlaces;
            CardsName = new Dictionary<int, model.Element>(cardsName);
            CardsIndexes = new Dictionary<string, int>(cardsIndexes);

            _inputsMerger.ResetData();

            IsSetCardsTransformInOneFrame = true;
            IsHardMergeVisualDataToGameData = true;
        }
        
        public bool IsTableEmpty()
        {
            // Example: {[-1,-1],[-1,-1]} counts as empty, and {[4,-1]} does not.
            return TableSubzonesCache.Count < 1 || TableSubzonesCache.Values.All(z => z[0] == -1 && z[1] == -1);
        }
        
        /// <summary>
        /// Checks, if the player has no cards in hand zone
        /// </summary>
        public bool IsHandEmpty()
        {
            // Also true when CardsToPlaces is empty.
            return !CardsToPlaces.Any(cp => cp == _tableData.PlayerHandZoneName);
        }

        public bool HaveTransfer()
        {
            return _tableData.HaveTransfer;
        }

        public void AskForTrumpTransfer(InputReceiverSystem.PlayerMoveCardAction playerAction, Action<AskTrumpTransferResult> isTransfer)
        {
            // With no delegate assigned nothing happens and the callback is never invoked, so the
            // caller's pending state is left as it is.
            if (AskForTrumpTransferFunc != null)
                AskForTrumpTransferFunc(playerAction, isTransfer);
        }

        public int CardsInHandComparer(model.Element cardInHand, model.Element addedCard)
        {
            return _tableData.CardsInHandComparer(cardInHand, addedCard);
        }

        public bool IsPlayerReady(string playerId)
        {
            return GameTableCore.Inputs.ServerTableInput.IsPlayerReady(playerId);
        }

        public string PlayerHandZoneName
        {
            get { return _tableData.PlayerHandZoneName; }
        }

        public int GetTurnTimeOut()
        {
            return _tableData.TurnTimeout;
        }

        public bool IsPlayerTimerActive(string playerId)
        {
            return _tableData.IsPlayerTimerActive(playerId);
        }

        public List<model.ActionDescription> PlayerActions()
        {
            return _tableData.Actions;
        }

        public void ClearSubzonesCache()
        {
            TableSubzonesCache.Clear();
        }

        /// <summary>
        /// Builds one JSON object with the five maps under fixed keys. Elements and integer values
        /// are written as strings, and subzone pairs as arrays.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject AllDataToJson()
        {
            var result = new Newtonsoft.Json.Linq.JObject();

            var cardsToPlaces = Assets.Multiplayer.Service.JsonParser.GetJArray(CardsToPlaces);

            var cardsName = new Newtonsoft.Json.Linq.JObject();
            foreach (var pair in CardsName)
            {
                cardsName.Add(new Newtonsoft.Json.Linq.JProperty(pair.Key.ToString(), pair.Value.ToString()));
            }

            var indexes = new Newtonsoft.Json.Linq.JObject();
            foreach (var pair in CardsIndexes)
            {
                indexes.Add(new Newtonsoft.Json.Linq.JProperty(pair.Key, pair.Value.ToString()));
            }

            var cardsCountInPlaces = new Newtonsoft.Json.Linq.JObject();
            foreach (var pair in CardsCountInPlaces)
            {
                cardsCountInPlaces.Add(new Newtonsoft.Json.Linq.JProperty(pair.Key, pair.Value.ToString()));
            }
            
            var subzones = new Newtonsoft.Json.Linq.JObject();
            foreach (var pair in TableSubzonesCache)
            {
                subzones.Add(new Newtonsoft.Json.Linq.JProperty(pair.Key, Assets.Multiplayer.Service.JsonParser.GetJArray(pair.Value)));
            }

            result.Add("cardsToPlaces", cardsToPlaces);
            result.Add("cardsName", cardsName);
            result.Add("cardsIndexes", indexes);
            result.Add("cardsCountInPlaces", cardsCountInPlaces);
            result.Add("tableSubzonesCache", subzones);

            return result;
        }
    }
}
