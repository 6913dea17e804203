/*
 * Supplies live table data to the game-table code by reading shared game state: the game logic
 * model from GameLogicSelector, the local player and room from PlayerDataStorage, and pending
 * moves from ServerTableInput. Init is the only method that builds state. It returns fresh card
 * placement and lookup collections to the caller and resets the subzone index map. The other
 * members read the shared sources again on every access. Most model-backed members expect
 * GameLogicSelector.Model to be set up already, and only HaveTransfer checks IsModelInitialized
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.DeckRules;
using Assets.GameMode;
using Assets.Multiplayer;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Multiplayer.Rooms;
using Assets.Scripts.PlayerData;
using GameTableCore.Inputs;
using model;
using gameLogic.durak;
using Zentenex.Architecture.BaseClasses;
using PlayerInputSystem = GameTableCore.Systems.PlayerInputSystem;
using Room=Assets.Multiplayer.Rooms.Room;


namespace Assets.Scripts.GameTableCore.TableDataStrategy
{
    class TableData : ITableData
    {
        private string _playerHandZoneName;

        #region ITableData

        public Dictionary<string, int> SubzonesIndexs { get; private set; }

        /// <summary>
        /// Every card starts in the deck. The array length comes from the current room's
        /// CardsCount, so a room must exist before Init runs. The name and index maps come back
        /// empty for the caller to fill.
        /// </summary>
        public void Init(
            out string[] cardsToPlaces,
            out Dictionary<int, Element> cardsName,
            out Dictionary<string, int> cardsIndexes)
        {
            cardsToPlaces = new string[CurrentRoom.CardsCount];
            for (int i = 0; i < cardsToPlaces.Length; i++)
            {
                cardsToPlaces[i] = DurakZoneName.Deck;
            }

            cardsName = new Dictionary<int, Element>();
            cardsIndexes = new Dictionary<string, int>();

            SubzonesIndexs = new Dictionary<string, int>();
        }

        public bool HaveTransfer
        {
            get
            {
                // Returns false until both the action list and the model exist, so it can be
                // polled before a game starts.
                if (ServerTableInput.PlayerActions != null && GameLogicSelector.IsModelInitialized)
                {
                    var player = GameLogicSelector.Model.GetPlayerById(PlayerDataStorage.PlayerId);
                    var role = string.Empty;
                    // Only the first role counts. A player with no roles gets an empty role and
                    // never qualifies.
                    if (player != null && player.Roles != null && player.Roles.Count > 0)
                    {
                        role = player.Roles[0];
                    }

                    // True only when some offered action targets the "Table" zone and the local
                    // player is Defender. For example, an attacker who has a Table action still
                    // gets false.
                    return ServerTableInput.PlayerActions.Any(actionDescription => actionDescription != null &&
                                                                actionDescription.ZoneTo == "Table") &&
                           role == RoleType.Defender;
                }

                return false;
            }
        }

        public bool IsPlayerTimerActive(string playerId) => GameLogicSelector.Model.IsPlayerTimerActive(playerId);
        public int TurnTimeout => GameLogicSelector.Model.GetTurnTimeout();

        public List<Player> Players => GameLogicSelector.Model.GetAllPlayers();

        public int MaxPlayersCount => PlayerDataStorage.CurrentRoom.PlayersExpected;

        public Room CurrentRoom => PlayerDataStorage.CurrentRoom;

        public List<ActionDescription> Actions => ServerTableInput.PlayerActions;

        /// <summary>
        /// While the field is null, this falls back to the player id followed by the hand-zone
        /// suffix.
        /// </summary>
        public string PlayerHandZoneName =>
            _playerHandZoneName ?? (PlayerDataStorage.PlayerId + DurakZoneName.PlayerHand);

        public MultiplayerGameState GameState
        {
            get
            {
                // Offline games never read the multiplayer model. Demonstration games report
                // FillingRoom and all other offline games report GameStarted.
                if (GameLogicSelector.GameMode == GameModeType.Offline)
                {
                    if (ScenesSharedData.IsDemonstrationGame)
                        return MultiplayerGameState.FillingRoom;
                    return MultiplayerGameState.GameStarted;
                }

                return InstanceBase<MultiplayerModel>.Instance.State;
            }
        }

        /// <summary>
        /// Maps "TableSubzone1".."TableSubzone6" to indices 0..5. Any other name, including null,
        /// gives -1.
        /// </summary>
        public int GetSubzoneIndex(string name)
        {
            switch(name)
            {
                case  "TableSubzone1":
                    return 0;
                case  "TableSubzone2":
                    return 1;
                case  "TableSubzone3":
                    return 2;
                case  "TableSubzone4":
                    return 3;
                case  "TableSubzone5":
                    return 4;
                case  "TableSubzone6":
                    return 5;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Orders hand cards with AscendingTrumpLeftSortingStrategy, using the model's current
        /// trump. A new strategy object is built for each comparison.
        /// </summary>
        public int CardsInHandComparer(Element cardInHand, Element addedCard)
        {
            return new AscendingTrumpLeftSortingStrategy().CompareCards(cardInHand, addedCard, GameLogicSelector.Model.Trump);
        }
        #endregion
    }
}
