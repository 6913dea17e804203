/*
 * Provides a fixed, self-contained table setup for testing the table without a server or game
 * model. Init builds a 52-card deck with the last card placed as trump. It also builds an action
 * list that offers every card to five table subzones and to the general "Table" zone, and it seeds
 * GameTableSystem's subzone cache as empty. Players and CurrentRoom are created on first access
 * and reused after that, and reading Players also sets the global local player id. Most other
 * members return constants.
 */
using System.Collections.Generic;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Multiplayer.Rooms;
using gameLogic.durak;
using GameTableCore.Systems;
using model;

namespace Assets.Scripts.GameTableCore.TableDataStrategy
{
    class TestTableData : ITableData
    {
        #region PrivateFields

        private List<Player> _players;
        private Room _currentRoom;
        private List<ActionDescription> _actions;
        
        /// <summary>
        /// Maps suit codes to the suit names stored on cards. Only the values are used when
        /// building the deck.
        /// </summary>
        private readonly Dictionary<string, string> _suitMatch = new Dictionary<string, string>()
        {
            {"H", "Hearts"},
            {"S", "Spades"},
            {"D", "Diamonds"},
            {"C", "Clubs"}
        };

        /// <summary>
        /// Ranks suits for hand sorting by list position, from Hearts at 0 to Clubs at 3.
        /// </summary>
        private readonly List<string> _suitLevel = new List<string>
        {"Hearts", "Spades", "Diamonds", "Clubs"};

        /// <summary>
        /// Rank order for card values: a value's index is its strength, so "2" is 0 and "A" is 12.
        /// </summary>
        private readonly List<string> _values = new List<string>
        {
            "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A",
        };

        private string[] _allTablezoneNames = new string[]
        {
            "TableSubzone1",
            "TableSubzone2",
            "TableSubzone3",
            "TableSubzone4",
            "TableSubzone5",
            "TableSubzone6",
        };

        #endregion


        #region ITableData

        public void Init(out string[] cardsToPlaces,
            out Dictionary<int, Element> cardsName,
            out Dictionary<string, int> cardsIndexes)
        {
            // Fixed at 52 (4 suits × 13 values), matching the room that CurrentRoom builds.
            // cardsIndexes is returned empty.
            cardsToPlaces = new string[52];
            cardsName = new Dictionary<int, Element>();
            cardsIndexes = new Dictionary<string, int>();
            _actions = new List<ActionDescription>();

            int currentIndex = 0;
            foreach(var suit in _suitMatch)
            {
                for (int j = 0; j < _values.Count; j++)
                {
                    var element = new Element(new logic.Dictionary<string, string>()
                    {
                        ["Suit"] = suit.Value,
                        ["Value"] = _values[j]
                    });
                    cardsName[currentIndex] = element;

                    // The loop stops one short of the array, so each card gets moves to
                    // TableSubzone1..TableSubzone5 only. With the Table move below, that makes six
                    // actions per card and 312 in all.
                    for (int i = 0; i < _allTablezoneNames.Length - 1; i++)
                    {
                        var transferAction = new ActionDescription();
                        transferAction.ZoneTo = _allTablezoneNames[i];
                        transferAction.ElementToMove = element;
                        _actions.Add(transferAction);  
                    }
                    
                    var beatAction = new ActionDescription();
                    beatAction.ZoneTo = "Table";
                    beatAction.ElementToMove = element;
                    _actions.Add(beatAction);
                    
                    currentIndex++;
                }
            }
            
            for (int j = 0; j < cardsToPlaces.Length; j++)
            {
                cardsToPlaces[j] = "Deck";
            }

            // The final slot holds the trump card, and every other slot stays in the deck.
            cardsToPlaces[cardsToPlaces.Length-1] = "Trump"; 

            foreach(var name in _allTablezoneNames)
            {
                // Add throws on a key that is already present, so Init expects a cache without
                // these names, which means one call per cache.
                GameTableSystem.Instance.TableSubzonesCache.Add(name, new int[] {-1, -1});
            }
        }

        public bool HaveTransfer => GameTableSystem.Instance.HaveTransferTest; 
        /// <summary>
        /// Sees players only after Players has been read. Before that, or for an unknown id, the
        /// timer counts as inactive. A timer is active when TimeLeft is above zero.
        /// </summary>
        public bool IsPlayerTimerActive(string playerId)
        {
            if (_players != null)
            {
                for (int i = 0; i < _players.Count; i++)
                {
                    if (_players[i].Id == playerId)
                    {
                        return _players[i].TimeLeft > 0;                        
                    }
                }
                    
            }

            return false;
        }

        public int TurnTimeout => 30;

        public List<Player> Players
        {
            get
            {
                if (_players == null) {
                    _players = new List<Player>();
                    // Four seats, with seat 2 as the local player. That player's id is written
                    // into PlayerDataStorage, and its hand zone "player" matches
                    // PlayerHandZoneName. The local player gets no role, while the three opponents
                    // are Attackers.
                    for (int i = 0; i < 4; i++) {
                        if (i == 2) {
                            Scripts.PlayerData.PlayerDataStorage.PlayerId = "Player";
                            _players.Add(new Player("Player", "OpponentName" + i));
                            _players[i].Zones.Add(DurakZoneName.PlayerHand, "player");
                            _players[i].RoomIndex = i;
                        } else {
                            _players.Add(new Player("Opponent" + i, "OpponentName" + i));
                            _players[i].Zones.Add(DurakZoneName.PlayerHand, "OpponentZone" + i);
                            _players[i].Roles.Add("Attacker");
                            _players[i].RoomIndex = i;
                        }
                    }
                }
                return _players;
            }
        }

        /// <summary>
        /// Reading this creates the players if needed, so the result is 4.
        /// </summary>
        public int MaxPlayersCount => Players.Count;

        public Room CurrentRoom
        {
            get
            {
                if (_currentRoom == null)
                {
                    _currentRoom = new Room("test");
                    _currentRoom.CardsCount = 52;
                }

                return _currentRoom; 
            }
        }

        public List<ActionDescription> Actions => _actions;

        public string PlayerHandZoneName => "player";

        public MultiplayerGameState GameState => MultiplayerGameState.GameStarted;
        
        public int GetSubzoneIndex(string name) {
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

        #endregion
        
        /// <summary>
        /// Sorts by suit rank first, then by value rank. The result is cardInHand's index minus
        /// addedCard's index. For example, Hearts 5 against Spades K gives 0 - 1 = -1, while Hearts
        /// 5 against Hearts 2 compares values and gives 3 - 0 = 3. Trump plays no part.
        /// </summary>
        public int CardsInHandComparer(Element cardInHand, Element addedCard)
        {
            var maxCardSuit = cardInHand.Parameters["Suit"];
            var maxCardValue = cardInHand.Parameters["Value"];
            var addedCardSuit = addedCard.Parameters["Suit"];
            var addedCardValue = addedCard.Parameters["Value"];

            var addedCardSuitIndex = _suitLevel.IndexOf(maxCardSuit);
            var maxCardSuitIndex = _suitLevel.IndexOf(addedCardSuit);
            int addedCardValueIndex = _values.IndexOf(maxCardValue);
            var currentCardValueIndex = _values.IndexOf(addedCardValue);

            if (addedCardSuitIndex == maxCardSuitIndex)
            {
                return addedCardValueIndex - currentCardValueIndex;
            }
            else
            {
                return addedCardSuitIndex - maxCardSuitIndex;
            }
        }
    }
}
