/*
 * Implements the Durak card-game rules on top of GameLogicFacade. The constructor fixes deck, hand
 * and table limits from DurakParameters, describes the shared zones (Deck, Trump, Table, Trash)
 * and each player's Hand, and fills the rank and suit tables. Most async methods fetch players or
 * zones from the model, then pass the work to a callback object along with a Deferred whose
 * promise they return, so their result settles only when that callback resolves it. The per-player
 * action histories in _actions and the IsAttackerPassed flag are shared by the timeout, leave and
 * state-change paths. Round setup, round end and game-end checks go to helper objects built on
 * each call, and a block of hash-keyed methods gives dynamic access to members.
 */
namespace gameLogic.durak {
    using Array = System.Array;
    
    
    /// <summary>
    /// Holds the Durak state for one game, identified by the GameId passed to the base initializer
    /// and used on every model call.
    /// </summary>
    public sealed class DurakFacade : global::gameLogic.GameLogicFacade {
        
        /// <summary>
        /// Maps each of the four suit names to a number from 1 to 4; filled once in the constructor
        /// and exposed through CardSuits.
        /// </summary>
        public global::logic.Dictionary<string, int> _cardSuits;
        
        /// <summary>
        /// Maps rank strings to numeric strength; CompareCardsByValue and IsCardExistsInDeck read
        /// ranks through it.
        /// </summary>
        public global::logic.Dictionary<string, int> _cardValues;
        
        /// <summary>
        /// Deck size from the parameters. IsCardExistsInDeck recognises 24, 36 and 52, and the
        /// value is also reported in the game state.
        /// </summary>
        public int _cardsCount;
        
        /// <summary>
        /// Cards dealt to each player. CheckDeckForFiveSimpleCards uses it as the block size when
        /// it scans the deck from its end.
        /// </summary>
        public int _playerCardsCount;
        
        /// <summary>
        /// Upper player limit from the parameters, read through MaxPlayersCount.
        /// </summary>
        public int _maxPlayersCount;
        
        /// <summary>
        /// Table card limit from the parameters, exposed as MaxCardsOnTable.
        /// </summary>
        public int _maxCardsOnTable;
        
        /// <summary>
        /// String-keyed last-action texts, placed into every GameDataState that
        /// PrepareGameStateDataAsync builds.
        /// </summary>
        public global::logic.Dictionary<string, string> _lastPlayersAction;
        
        /// <summary>
        /// Set once the attacker passes, ends or disconnects inside SetPlayerStateAsync. While it
        /// is true, that method does not trigger ActivateThrowUpPlayerAsync again.
        /// </summary>
        public bool _isAttackerPassed;
        
        /// <summary>
        /// Read-write flag exposed through IsDifferentCardAppeared and through the dynamic field
        /// accessors.
        /// </summary>
        public bool _isDifferentCardAppeared;
        
        /// <summary>
        /// Player count at game creation. It is reported as PlayersCount in the game state, and a
        /// value of 2 makes ActivateThrowUpPlayerAsync resolve false at once.
        /// </summary>
        public int _initialPlayersCount;
        
        /// <summary>
        /// Card limit for the first beat, from the parameters, read through MaxCardsInFirstBeat.
        /// </summary>
        public int _maxCardsInFirstBeat;
        
        /// <summary>
        /// Fixed at 5 in the constructor and reachable through the dynamic field accessors.
        /// </summary>
        public int _sortIterations;
        
        /// <summary>
        /// Players recorded as finished, exposed through FinishedPlayers. The list instance is
        /// created once in the constructor.
        /// </summary>
        public global::logic.List<global::model.FinishedPlayerInfo> _finishedPlayers;
        
        /// <summary>
        /// Created once per facade and passed to every EndGameHelper, so whatever it holds survives
        /// between CheckGameEndAsync calls.
        /// </summary>
        public global::logic.EndGameHandler _endGameHandler;
        
        /// <summary>
        /// Action history keyed by player id. A key exists once actions were set up for that player
        /// or a timeout pass was recorded for them, and CompleteActionAsync resolves false for any
        /// player without one.
        /// </summary>
        public global::logic.Dictionary<string, global::logic.List<global::model.ActionDescription>> _actions;
        
        
        /// <summary>
        /// Builds an instance with none of the Durak setup. Its fields keep their defaults until
        /// they are set, for example through the dynamic setters below.
        /// </summary>
        public DurakFacade(global::haxe.lang.EmptyObject empty) : 
                base(global::haxe.lang.EmptyObject.EMPTY) {
        }
        
        
        /// <summary>
        /// Normal constructor. All of the initialisation lives in the static initializer, so it can
        /// also be applied to an instance that already exists.
        /// </summary>
        public DurakFacade(global::model.Model model, global::gameLogic.durak.DurakParameters parameters) : 
                base(global::haxe.lang.EmptyObject.EMPTY) {
            // Passes this instance and both arguments to the initializer, which does the whole
            // setup.
            global::gameLogic.durak.DurakFacade.__hx_ctor_gameLogic_durak_DurakFacade(this, model, parameters);
        }
        
        
        /// <summary>
        /// Runs the base initializer first, so the inherited setup is done before this class's
        /// fields are filled. It then copies the limits from the parameters and fills the rank and
        /// suit tables. The round counter starts at 0, so the first StartRoundAsync call announces
        /// round 1.
        /// </summary>
        public static void __hx_ctor_gameLogic_durak_DurakFacade(global::gameLogic.durak.DurakFacade __hx_this, global::model.Model model, global::gameLogic.durak.DurakParameters parameters) {
            global::gameLogic.GameLogicFacade.__hx_ctor_gameLogic_GameLogicFacade(__hx_this, parameters.GameId, model);
            __hx_this._currentRound = 0;
            __hx_this._sortIterations = 5;
            // GameKind decides whether CanDefenderTransferCardAsync can allow a transfer at all.
            __hx_this._gameKind = parameters.GameKind;
            __hx_this._cardsCount = parameters.CardsCount;
            __hx_this._playerCardsCount = parameters.PlayerCardsCount;
            __hx_this._maxPlayersCount = parameters.MaxPlayersCount;
            __hx_this._maxCardsOnTable = parameters.MaxCardsOnTable;
            __hx_this._initialPlayersCount = parameters.InitialPlayersCount;
            __hx_this._maxCardsInFirstBeat = parameters.MaxCardsInFirstBeat;
            __hx_this._lastPlayersAction = new global::logic.Dictionary<string, string>();
            // Shared zones: Trash and Deck are described with "None", Trump and Table with "All",
            // and all of them hold "Card" elements. Hand is described once and applies to every
            // player.
            __hx_this._baseZonesDescription.Set("Trash", new global::gameLogic.durak.ZoneParameters("None", "Card"));
            __hx_this._baseZonesDescription.Set("Deck", new global::gameLogic.durak.ZoneParameters("None", "Card"));
            __hx_this._baseZonesDescription.Set("Trump", new global::gameLogic.durak.ZoneParameters("All", "Card"));
            __hx_this._baseZonesDescription.Set("Table", new global::gameLogic.durak.ZoneParameters("All", "Card"));
            __hx_this._playerZonesDescription.Set("Hand", new global::gameLogic.durak.ZoneParameters("All", "Card"));
            __hx_this._cardSuits = new global::logic.Dictionary<string, int>();
            __hx_this._finishedPlayers = new global::logic.List<global::model.FinishedPlayerInfo>();
            __hx_this._endGameHandler = new global::logic.EndGameHandler();
            __hx_this._actions = new global::logic.Dictionary<string, global::logic.List<global::model.ActionDescription>>();
            // Suits are numbered 1 to 4 in this order.
            __hx_this._cardSuits.Set("Hearts", 1);
            __hx_this._cardSuits.Set("Spades", 2);
            __hx_this._cardSuits.Set("Diamonds", 3);
            __hx_this._cardSuits.Set("Clubs", 4);
            __hx_this._cardValues = new global::logic.Dictionary<string, int>();
            // Number cards keep their face value and J, Q, K, A continue from 11 to 14, so an ace
            // (14) outranks a king (13) and a king outranks a ten.
            __hx_this._cardValues.Set("2", 2);
            __hx_this._cardValues.Set("3", 3);
            __hx_this._cardValues.Set("4", 4);
            __hx_this._cardValues.Set("5", 5);
            __hx_this._cardValues.Set("6", 6);
            __hx_this._cardValues.Set("7", 7);
            __hx_this._cardValues.Set("8", 8);
            __hx_this._cardValues.Set("9", 9);
            __hx_this._cardValues.Set("10", 10);
            __hx_this._cardValues.Set("J", 11);
            __hx_this._cardValues.Set("Q", 12);
            __hx_this._cardValues.Set("K", 13);
            __hx_this._cardValues.Set("A", 14);
        }
        
        
        public bool IsDifferentCardAppeared {
            get {
                return this._get_IsDifferentCardAppeared();
            }
            set {
                this._set_IsDifferentCardAppeared(value);
            }
        }
        
        
        /// <summary>
        /// Returns the _finishedPlayers instance itself rather than building a new list.
        /// </summary>
        public global::logic.List<global::model.FinishedPlayerInfo> FinishedPlayers {
            get {
                return this._get_FinishedPlayers();
            }
        }
        
        
        /// <summary>
        /// Read and written by SetPlayerStateAsync. Writes go through _set_IsAttackerPassed, as the
        /// dynamic setter's property case also does.
        /// </summary>
        public bool IsAttackerPassed {
            get {
                return this._get_IsAttackerPassed();
            }
            set {
                this._set_IsAttackerPassed(value);
            }
        }
        
        
        /// <summary>
        /// Returns the same dictionary object that PrepareGameStateDataAsync assigns into the game
        /// state.
        /// </summary>
        public global::logic.Dictionary<string, string> LastPlayerAction {
            get {
                return this._get_LastPlayerAction();
            }
        }
        
        
        public int MaxCardsInFirstBeat {
            get {
                return this._get_MaxCardsInFirstBeat();
            }
        }
        
        
        public int MaxCardsOnTable {
            get {
                return this._get_MaxCardsOnTable();
            }
        }
        
        
        public int MaxPlayersCount {
            get {
                return this._get_MaxPlayersCount();
            }
        }
        
        
        public int PlayerCardsCount {
            get {
                return this._get_PlayerCardsCount();
            }
        }
        
        
        public global::logic.Dictionary<string, int> CardValues {
            get {
                return this._get_CardValues();
            }
        }
        
        
        public global::logic.Dictionary<string, int> CardSuits {
            get {
                return this._get_CardSuits();
            }
        }
        
        
        private global::logic.Dictionary<string, int> _get_CardSuits() {
            return this._cardSuits;
        }
        
        
        private global::logic.Dictionary<string, int> _get_CardValues() {
            return this._cardValues;
        }
        
        
        private int _get_PlayerCardsCount() {
            return this._playerCardsCount;
        }
        
        
        private int _get_MaxPlayersCount() {
            return this._maxPlayersCount;
        }
        
        
        private int _get_MaxCardsOnTable() {
            return this._maxCardsOnTable;
        }
        
        
        private int _get_MaxCardsInFirstBeat() {
            return this._maxCardsInFirstBeat;
        }
        
        
        private global::logic.Dictionary<string, string> _get_LastPlayerAction() {
            return this._lastPlayersAction;
        }
        
        
        private bool _get_IsAttackerPassed() {
            return this._isAttackerPassed;
        }
        
        
        /// <summary>
        /// Assigns the flag and returns the new value, which the property setter discards.
        /// </summary>
        private bool _set_IsAttackerPassed(bool value) {
            return this._isAttackerPassed = value;
        }
        
        
        private global::logic.List<global::model.FinishedPlayerInfo> _get_FinishedPlayers() {
            return this._finishedPlayers;
        }
        
        
        private bool _get_IsDifferentCardAppeared() {
            return this._isDifferentCardAppeared;
        }
        
        
        private bool _set_IsDifferentCardAppeared(bool value) {
            return this._isDifferentCardAppeared = value;
        }
        
        
        /// <summary>
        /// Fills the scalar parts of the game state synchronously, then requests the Deck, Trump,
        /// Table and Trash zones together. The callback gets those results, leavedPlayersId and the
        /// deferred whose promise is returned here, so the state is delivered only when that
        /// callback resolves it.
        /// </summary>
        public override global::logic.Promise<global::model.GameDataState> PrepareGameStateDataAsync(global::logic.List<string> leavedPlayersId) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<global::model.GameDataState> gameStateDataDeferred = new global::logic.Deferred<global::model.GameDataState>();
            global::model.GameDataState gameState = new global::model.GameDataState(this.GameId);
            // The time left is the timeout times 1000: a timeout of 30 starts the timer at 30000.
            gameState.TurnTimerTimeLeft = this._model.PlayerTurnTimeout * 1000;
            gameState.TurnTimeout = this._model.PlayerTurnTimeout;
            gameState.GameKind = this._gameKind;
            gameState.CardsCount = this._cardsCount;
            // Uses the player count at creation, not the number of players still in the game.
            gameState.PlayersCount = this._initialPlayersCount;
            gameState.LastPlayersAction = this._lastPlayersAction;
            gameState.CurrentRound = this._currentRound;
            global::logic.Promise<object>.all<global::model.Zone>(new global::logic.List<global::logic.Promise<global::model.Zone>>(){this.GetZoneAsync("Deck"), this.GetZoneAsync("Trump"), this.GetZoneAsync("Table"), this.GetZoneAsync("Trash")}).then<object>(new global::gameLogic.durak.DurakFacade_PrepareGameStateDataAsync_138__Fun(gameState, leavedPlayersId, gameStateDataDeferred, _gthis));
            return gameStateDataDeferred.promise();
        }
        
        
        /// <summary>
        /// Asks manualSetup.IsActive() first. The callback decides the rest and settles
        /// prepareDataDeferred.
        /// </summary>
        public override global::logic.Promise<bool> InitAsync(global::logic.ManualSetup manualSetup) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> prepareDataDeferred = new global::logic.Deferred<bool>();
            manualSetup.IsActive().then<bool>(new global::gameLogic.durak.DurakFacade_InitAsync_240__Fun(manualSetup, prepareDataDeferred, _gthis));
            return prepareDataDeferred.promise();
        }
        
        
        /// <summary>
        /// Builds a card element whose parameters are exactly Suit and Value, the two keys the
        /// rules below read back. For example, CreateElement("Hearts", "Q") gives a card that
        /// CompareCardsByValue ranks at 12.
        /// </summary>
        public global::model.Element CreateElement(string suit, string value) {
            global::logic.Dictionary<string, string> parameters = new global::logic.Dictionary<string, string>();
            parameters.Set("Suit", suit);
            parameters.Set("Value", value);
            return new global::model.Element(((global::logic.Dictionary<string, string>) (parameters) ));
        }
        
        
        /// <summary>
        /// Scans the last players.Count * PlayerCardsCount cards of the list, from the end
        /// backwards, in blocks of PlayerCardsCount cards. It returns false as soon as one block
        /// holds five cards of one suit, and true otherwise. With 2 players holding 6 cards each it
        /// checks 12 cards: cards[n-1] to cards[n-6] form one block and cards[n-7] to cards[n-12]
        /// the next.
        /// </summary>
        public bool CheckDeckForFiveSimpleCards(global::logic.List<global::model.Player> players, global::logic.List<global::model.Element> cards) {
            global::logic.Dictionary<string, int> cardCount = new global::logic.Dictionary<string, int>();
            int cardsToCheck = players.Count * this.PlayerCardsCount;
            int cardIndex = cards.Count - 1;
            while (true) {
                // The test runs before the decrement, so the counts reset at the start of every
                // block: at 12 and at 6 in the example above.
                if (cardsToCheck % this.PlayerCardsCount == 0) {
                    cardCount.Clear();
                    cardCount.Set("Hearts", 0);
                    cardCount.Set("Spades", 0);
                    cardCount.Set("Diamonds", 0);
                    cardCount.Set("Clubs", 0);
                }
                cardsToCheck--;
                // Only the suit is examined. A suit name outside the four keys is not counted.
                string card = cards.Get(cardIndex).Parameters.Get("Suit");
                if (cardCount.ContainsKey(card)) {
                    int count = cardCount.Get(card);
                    // A fifth card of one suit inside a block ends the scan at once with false.
                    if ((count + 1) == 5) {
                        return false;
                    }
                    cardCount.Set(card, (count + 1));
                }
                cardIndex--;
                // Stops after exactly players.Count * PlayerCardsCount cards.
                if (cardsToCheck == 0) {
                    break;
                }
            }
            return true;
        }
        
        
        /// <summary>
        /// True when the rank belongs to a deck of this size. 24 cards keep ranks above 8 (9 to A,
        /// 6 ranks times 4 suits), 36 cards keep ranks above 5 (6 to A, 9 times 4), and 52 keep all
        /// 13 ranks. Any other deck size gives false. For example, IsCardExistsInDeck("7") is false
        /// for 24 and true for 36.
        /// </summary>
        public bool IsCardExistsInDeck(string value) {
            if ((((this._cardsCount == 24) && (this._cardValues.Get(value) > 8)) || ((this._cardsCount == 36) && (this._cardValues.Get(value) > 5))) || (this._cardsCount == 52)) {
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// Hands the deal to a new SetupTableHelper, then runs a follow-up callback with this
        /// facade once the deal promise resolves. The promise returned is that follow-up chain.
        /// </summary>
        public override global::logic.Promise<bool> SetupFirstDealAsync(global::logic.ManualSetup manualSetup, string lastFoolId) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            return ((global::logic.Promise<bool>) (new global::gameLogic.durak.SetupTableHelper(this, this._model).SetupFirstDealAsync(manualSetup, lastFoolId).then<bool>(new global::gameLogic.durak.DurakFacade_SetupFirstDealAsync_383__Fun(_gthis))));
        }
        
        
        /// <summary>
        /// Adds a subzone to Table, named from its current subzone count plus one: with 3 subzones
        /// the new one is TableSubzone4. Any zone not named Table throws before the model is
        /// touched.
        /// </summary>
        public global::logic.Promise<global::model.Zone> AddSubzoneToTableAsync(global::model.Zone tableZone) {
            if (!(tableZone.Name == "Table")) {
                throw global::haxe.lang.HaxeException.wrap("Must be table zone with name Table");
            }
            // The new subzone gets the same "All"/"Card" description as the Table zone itself.
            return this._model.AddSubzoneAsync(tableZone, global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(tableZone.Name, "Subzone"), global::haxe.lang.Runtime.toString(((object) ((tableZone.Subzones.Count + 1)) ))), "All", "Card", this.GameId);
        }
        
        
        /// <summary>
        /// Orders cards by rank, strongest first, ignoring suit: it returns -1 when the first card
        /// ranks higher, 1 when it ranks lower and 0 on equal ranks. An ace (14) against a ten (10)
        /// gives -1. IsDefenderCardCanBeatCard relies on -1 meaning "higher".
        /// </summary>
        public int CompareCardsByValue(global::model.Element firstCard, global::model.Element secondCard) {
            int value1 = this.CardValues.Get(firstCard.Parameters.Get("Value"));
            int value2 = this.CardValues.Get(secondCard.Parameters.Get("Value"));
            if (value1 == value2) {
                return 0;
            }
            else if (value1 > value2) {
                return -1;
            }
            else {
                return 1;
            }
        }
        
        
        /// <summary>
        /// Reads the Trump game data from the model and then compares in a callback. The callback
        /// is built with secondElement before firstElement.
        /// </summary>
        public override global::logic.Promise<int> CompareElementsAsync(global::model.Element firstElement, global::model.Element secondElement) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            return ((global::logic.Promise<int>) (this._model.GetGameDataAsync("Trump", this.GameId).then<int>(new global::gameLogic.durak.DurakFacade_CompareElementsAsync_414__Fun(secondElement, firstElement, _gthis))));
        }
        
        
        /// <summary>
        /// Loads all players, then the callback handles the disconnect or leave and settles
        /// mainDeferred. currentPlayer is a one-slot array the callback can fill, so it acts as a
        /// shared mutable cell.
        /// </summary>
        public override global::logic.Promise<bool> PlayerDisconnectedAsync(string playerId, bool isLeave) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> mainDeferred = new global::logic.Deferred<bool>();
            global::model.Player[] currentPlayer = new global::model.Player[]{default(global::model.Player)};
            global::logic.Deferred<bool> playerLeaveTheGameDeferred = new global::logic.Deferred<bool>();
            this._model.GetAllPlayersAsync(this._gameId).then<object>(new global::gameLogic.durak.DurakFacade_PlayerDisconnectedAsync_433__Fun(playerId, currentPlayer, isLeave, mainDeferred, _gthis));
            return mainDeferred.promise();
        }
        
        
        /// <summary>
        /// Loads all players and lets the callback settle skipTimerDeferred for playerId.
        /// </summary>
        public override global::logic.Promise<bool> NeedToStartPlayerTimeoutAsync(string playerId) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> skipTimerDeferred = new global::logic.Deferred<bool>();
            this._model.GetAllPlayersAsync(this._gameId).then<bool>(new global::gameLogic.durak.DurakFacade_NeedToStartPlayerTimeoutAsync_542__Fun(playerId, skipTimerDeferred, _gthis));
            return skipTimerDeferred.promise();
        }
        
        
        /// <summary>
        /// Loads the players, then the callback handles the timed-out turn using two deferreds:
        /// mainDeferred, which is returned here, and completedActionDeferred, which the turn-missed
        /// handlers below settle when a pass or take is completed.
        /// </summary>
        public override global::logic.Promise<bool> PlayerTurnTimeLeftAsync(string playerId, bool isSurrender) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> mainDeferred = new global::logic.Deferred<bool>();
            global::logic.Deferred<bool> completedActionDeferred = new global::logic.Deferred<bool>();
            this._model.GetAllPlayersAsync(this.GameId).then<object>(new global::gameLogic.durak.DurakFacade_PlayerTurnTimeLeftAsync_630__Fun(playerId, isSurrender, mainDeferred, completedActionDeferred, _gthis));
            return mainDeferred.promise();
        }
        
        
        /// <summary>
        /// Handles a missed turn under the simple rule. An attacker or throw-up player facing an
        /// empty table leaves the game, while one facing cards on the table passes. Any other
        /// player, such as the defender, leaves the game. The leave paths settle mainDeferred, and
        /// the pass path settles completedActionDeferred through its callback.
        /// </summary>
        public void SimplePlayerTurnMissedHandle(global::model.Zone tableZone, global::model.Player currentPlayer, global::logic.List<global::model.Player> players, global::logic.Deferred<bool> completedActionDeferred, global::logic.Deferred<bool> mainDeferred, bool isSurrender) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::model.ActionDescription action = null;
            if ((currentPlayer.Roles.Contains(global::model.RoleType.Attacker) || currentPlayer.Roles.Contains(global::model.RoleType.ThrowUp))) {
                // "Empty table" means exactly one subzone, holding no elements.
                if (((tableZone.Subzones.Count == 1) && (tableZone.Subzones.Get(0).Elements.Count == 0))) {
                    this.PlayerLeaveTheGame(players, currentPlayer, new global::haxe.lang.Null<bool>(isSurrender, true)).then<object>(new global::gameLogic.durak.DurakFacade_SimplePlayerTurnMissedHandle_715__Fun(mainDeferred));
                }
                else {
                    // Records the pass for the current round in the player's history, creating the
                    // list on first use, before the model completes it with resetTurnsMissed
                    // false.
                    action = global::model.ActionDescription.InstanceWithoutElement("Pass", currentPlayer.Id, this.CurrentRound);
                    global::logic.List<global::model.ActionDescription> actions;
                    if (this._actions.ContainsKey(currentPlayer.Id)) {
                        actions = this._actions.Get(currentPlayer.Id);
                    }
                    else {
                        actions = new global::logic.List<global::model.ActionDescription>();
                    }
                    actions.Add(action);
                    // Writing the list back matters when it was just created. For an existing list
                    // it stores the same list again.
                    this._actions.Set(currentPlayer.Id, actions);
                    this._model.CompleteActionAsync(action, false, this._gameId).then<object>(new global::gameLogic.durak.DurakFacade_SimplePlayerTurnMissedHandle_733__Fun(tableZone, currentPlayer, completedActionDeferred, _gthis));
                }
            }
            else {
                this.PlayerLeaveTheGame(players, currentPlayer, new global::haxe.lang.Null<bool>(isSurrender, true)).then<object>(new global::gameLogic.durak.DurakFacade_SimplePlayerTurnMissedHandle_743__Fun(mainDeferred));
            }
        }
        
        
        /// <summary>
        /// Handles a missed turn under the extended rule. If the table is still empty and the
        /// player is the attacker, every player in the list gets a Pass, and
        /// completedActionDeferred settles only after all of those completions. Otherwise an
        /// attacker or throw-up player passes, a defender takes all, and anyone else resolves the
        /// deferred with true at once. Unlike the simple rule, no one leaves the game here.
        /// </summary>
        public void ExtendedPlayerTurnMissedHandle(global::model.Zone tableZone, global::model.Player currentPlayer, global::logic.List<global::model.Player> players, global::logic.Deferred<bool> completedActionDeferred) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            // One-slot array shared with the callbacks that names the action applied. It is Pass
            // by default and switches to TakeAll for a defender.
            string[] currentPlayerActions = new string[]{"Pass"};
            if ((((tableZone.Subzones.Count == 1) && (tableZone.Subzones.Get(0).Elements.Count == 0)) && currentPlayer.Roles.Contains(global::model.RoleType.Attacker))) {
                global::logic.List<global::logic.Promise<bool>> playerCompleteActionPromises = new global::logic.List<global::logic.Promise<bool>>();
                global::logic.ListIterator<global::model.Player> playerIterator = players.iterator();
                while (playerIterator.hasNext()) {
                    global::model.Player player = playerIterator.next();
                    // Each player, not only the one who timed out, gets a Pass for the current
                    // round added to their own history.
                    global::model.ActionDescription action = global::model.ActionDescription.InstanceWithoutElement("Pass", player.Id, this.CurrentRound);
                    global::logic.List<global::model.ActionDescription> actions;
                    if (this._actions.ContainsKey(player.Id)) {
                        actions = this._actions.Get(player.Id);
                    }
                    else {
                        actions = new global::logic.List<global::model.ActionDescription>();
                    }
                    actions.Add(action);
                    this._actions.Set(player.Id, actions);
                    playerCompleteActionPromises.Add(this._model.CompleteActionAsync(action, false, this._gameId).then<bool>(new global::gameLogic.durak.DurakFacade_ExtendedPlayerTurnMissedHandle_771__Fun(currentPlayerActions, currentPlayer, _gthis)));
                }
                global::logic.Promise<object>.all<bool>(playerCompleteActionPromises).then<object>(new global::gameLogic.durak.DurakFacade_ExtendedPlayerTurnMissedHandle_779__Fun(completedActionDeferred));
            }
            else {
                global::model.ActionDescription currentPlayerCompleteAction = null;
                global::logic.List<global::model.ActionDescription> actions;
                // Attacker and ThrowUp are checked before Defender, so a player holding both kinds
                // of role passes rather than takes.
                if ((currentPlayer.Roles.Contains(global::model.RoleType.Attacker) || currentPlayer.Roles.Contains(global::model.RoleType.ThrowUp))) {
                    currentPlayerCompleteAction = global::model.ActionDescription.InstanceWithoutElement("Pass", currentPlayer.Id, this.CurrentRound);
                    if (this._actions.ContainsKey(currentPlayer.Id)) {
                        actions = this._actions.Get(currentPlayer.Id);
                    }
                    else {
                        actions = new global::logic.List<global::model.ActionDescription>();
                    }
                    actions.Add(currentPlayerCompleteAction);
                    this._actions.Set(currentPlayer.Id, actions);
                }
                else if (currentPlayer.Roles.Contains(global::model.RoleType.Defender)) {
                    currentPlayerActions[0] = "TakeAll";
                    currentPlayerCompleteAction = global::model.ActionDescription.InstanceWithoutElement("TakeAll", currentPlayer.Id, this.CurrentRound);
                    if (this._actions.ContainsKey(currentPlayer.Id)) {
                        actions = this._actions.Get(currentPlayer.Id);
                    }
                    else {
                        actions = new global::logic.List<global::model.ActionDescription>();
                    }
                    actions.Add(currentPlayerCompleteAction);
                    this._actions.Set(currentPlayer.Id, actions);
                }
                // When no matching role was found the action stays null, and the deferred is
                // resolved with true without calling the model.
                if (currentPlayerCompleteAction != null) {
                    this._model.CompleteActionAsync(currentPlayerCompleteAction, false, this._gameId).then<object>(new global::gameLogic.durak.DurakFacade_ExtendedPlayerTurnMissedHandle_819__Fun(currentPlayerActions, currentPlayer, completedActionDeferred, _gthis));
                }
                else {
                    completedActionDeferred.resolve(true);
                }
            }
        }
        
        
        /// <summary>
        /// Ends the game around a leaver. Every other player is set to Ended and the leaver to
        /// Leave, all with haveLeaver true, so SetPlayerStateAsync does not mark the attacker as
        /// passed. A missing isSurrender counts as false. The callback runs once all of the state
        /// changes resolve, and it settles the returned deferred.
        /// </summary>
        public global::logic.Promise<bool> PlayerLeaveTheGame(global::logic.List<global::model.Player> players, global::model.Player leaver, global::haxe.lang.Null<bool> isSurrender) {
            bool isSurrender1 = !isSurrender.hasValue ? false : isSurrender.@value;
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
            global::logic.List<global::logic.Promise<bool>> setPlayerStatePromises = new global::logic.List<global::logic.Promise<bool>>();
            global::logic.ListIterator<global::model.Player> playerIterator = players.iterator();
            while (playerIterator.hasNext()) {
                global::model.Player player = playerIterator.next();
                // Players are matched by Id, so the leaver is skipped even when the list holds a
                // different object for them.
                if ((player.Id != leaver.Id)) {
                    setPlayerStatePromises.Add(this.SetPlayerStateAsync(player, global::model.StateType.Ended, new global::haxe.lang.Null<bool>(true, true)));
                }
            }
            setPlayerStatePromises.Add(this.SetPlayerStateAsync(leaver, global::model.StateType.Leave, new global::haxe.lang.Null<bool>(true, true)));
            global::logic.Promise<object>.all<bool>(setPlayerStatePromises).then<object>(new global::gameLogic.durak.DurakFacade_PlayerLeaveTheGame_845__Fun(leaver, deferred, _gthis, isSurrender1));
            return deferred.promise();
        }
        
        
        /// <summary>
        /// Finds the defender by role, or after a transfer the first in-game player after the
        /// defender. It then resolves with a limit that the callback works out from that player's
        /// Hand zone and the table. If no defender is found, it resolves with 0 immediately.
        /// </summary>
        public global::logic.Promise<int> GetMaxCardsOnTableAsync(global::model.Zone tableZone, global::logic.List<global::model.Player> players, bool isTransfered) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<int> deferred = new global::logic.Deferred<int>();
            // GetPlayerByRole returns synchronously, unlike the other model calls here.
            global::model.Player defPlayer = this._model.GetPlayerByRole(players, global::model.RoleType.Defender, this.GameId);
            if (isTransfered) {
                // After a transfer, the next player after the current defender who is still in the
                // game is measured instead.
                defPlayer = this.GetFirstNextPlayerInGame(defPlayer, players);
            }
            // One-slot array the callback can write the computed limit into. It stays 0 on the
            // early return.
            int[] maxCardsOnTable = new int[]{0};
            if (defPlayer == null) {
                return ((global::logic.Promise<int>) (global::logic.Promise<object>.resolve<int>(maxCardsOnTable[0])));
            }
            // The player's Zones entry for "Hand" gives the name passed to GetZoneAsync.
            this.GetZoneAsync(defPlayer.Zones.Get("Hand")).then<object>(new global::gameLogic.durak.DurakFacade_GetMaxCardsOnTableAsync_870__Fun(tableZone, deferred, maxCardsOnTable, _gthis));
            return deferred.promise();
        }
        
        
        /// <summary>
        /// Decides whether defenderCard beats beatenCard. A trump beats any non-trump and any lower
        /// trump, and a non-trump beats only a lower card of its own suit. With hearts as trump:
        /// the 6 of hearts beats the ace of spades, the 10 of spades beats the 9 of spades, but the
        /// 10 of clubs does not beat the 9 of spades. Equal ranks never beat, because
        /// CompareCardsByValue must return -1.
        /// </summary>
        public bool IsDefenderCardCanBeatCard(global::model.Element defenderCard, global::model.Element beatenCard, string trumpSuit) {
            if ((defenderCard.Parameters.Get("Suit") == trumpSuit)) {
                if (((beatenCard.Parameters.Get("Suit") == trumpSuit) && (this.CompareCardsByValue(defenderCard, beatenCard) == -1))) {
                    return true;
                }
                else if (!((beatenCard.Parameters.Get("Suit") == trumpSuit))) {
                    return true;
                }
                else {
                    return false;
                }
            }
            else {
                if (((defenderCard.Parameters.Get("Suit") == beatenCard.Parameters.Get("Suit")) && (this.CompareCardsByValue(defenderCard, beatenCard) == -1))) {
                    return true;
                }
                return false;
            }
        }
        
        
        /// <summary>
        /// Decides whether the defender may transfer by adding elementToMove. This is possible only
        /// in Transfer games and only for a Defender. No table subzone may hold two cards, and
        /// every card on the table must share the new card's rank. If those hold, the answer
        /// depends on the next in-game player's Hand zone and on the count of occupied subzones.
        /// </summary>
        public global::logic.Promise<bool> CanDefenderTransferCardAsync(global::model.Player player, global::logic.List<global::model.Player> players, global::model.Zone tableZone, global::model.Element elementToMove) {
            if ((!(player.Roles.Contains(global::model.RoleType.Defender)) || (this._gameKind != global::model.GameKind.Transfer))) {
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            int cardsOnTable = 0;
            global::logic.ListIterator<global::model.Zone> zoneIterator = tableZone.Subzones.iterator();
            while (zoneIterator.hasNext()) {
                global::model.Zone zone = zoneIterator.next();
                // Counts the occupied subzones. The count is incremented before the two-card test
                // below, but that test returns before the count is used.
                if (zone.Elements.Count > 0) {
                    cardsOnTable++;
                }
                // A subzone holding two cards ends the check with false.
                if ((zone.Elements.Count == 2)) {
                    return ((global::logic.Promise<bool>) (global::logic.Promise<object>.resolve<bool>(false)));
                }
                global::logic.ListIterator<global::model.Element> cardIterator = zone.Elements.iterator();
                while (cardIterator.hasNext()) {
                    global::model.Element card = cardIterator.next();
                    // Ranks are compared as Value strings, so "10" matches only "10".
                    if (!(card.Parameters.Get("Value") == elementToMove.Parameters.Get("Value"))) {
                        return ((global::logic.Promise<bool>) (global::logic.Promise<object>.resolve<bool>(false)));
                    }
                }
            }
            // The transfer target is the next player who has not ended, found the same way as in
            // GetMaxCardsOnTableAsync.
            global::model.Player nextPlayer = this.GetFirstNextPlayerInGame(player, players);
            if (nextPlayer == null) {
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            return ((global::logic.Promise<bool>) (this.GetZoneAsync(nextPlayer.Zones.Get("Hand")).then<bool>(new global::gameLogic.durak.DurakFacade_CanDefenderTransferCardAsync_934__Fun(cardsOnTable))));
        }
        
        
        /// <summary>
        /// Logs the change, then checks for the attacker's first pass, end or disconnect with no
        /// leaver involved. In that case it sets IsAttackerPassed and waits for
        /// ActivateThrowUpPlayerAsync before the callback applies the state. In every other case
        /// the callback runs after an already-resolved promise. A missing haveLeaver counts as
        /// false.
        /// </summary>
        public global::logic.Promise<bool> SetPlayerStateAsync(global::model.Player player, string state, global::haxe.lang.Null<bool> haveLeaver) {
            bool haveLeaver1 = !haveLeaver.hasValue ? false : haveLeaver.@value;
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat("SetPlayerState: ", player.Id), "; state: "), state));
            global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
            global::logic.Promise<bool> tryActivateThrowUpPromise = global::logic.Promise<object>.resolve<bool>(true);
            // The flag test lets this fire only once until IsAttackerPassed is cleared. A second
            // attacker pass skips the activation.
            if ((!(this.IsAttackerPassed) && player.Roles.Contains(global::model.RoleType.Attacker))) {
                if (((state == global::model.StateType.Pass) || (state == global::model.StateType.Ended)) || (state == global::model.StateType.Disconnected)) {
                    if (!(haveLeaver1)) {
                        global::logic.Logger.WriteLine("IsAttackerPassed = true");
                        this.IsAttackerPassed = true;
                        tryActivateThrowUpPromise = this.ActivateThrowUpPlayerAsync();
                    }
                }
            }
            tryActivateThrowUpPromise.then<object>(new global::gameLogic.durak.DurakFacade_SetPlayerStateAsync_959__Fun(state, player, deferred, _gthis, haveLeaver1));
            return deferred.promise();
        }
        
        
        /// <summary>
        /// Returns the player after the given one in list order, wrapping at the end: with 3
        /// players, index 2 gives index 0.
        /// </summary>
        public global::model.Player GetNextPlayer(global::model.Player player, global::logic.List<global::model.Player> players) {
            return players.Get((players.IndexOf(player) + 1) % players.Count);
        }
        
        
        /// <summary>
        /// Walks forward at most players.Count - 1 steps, skipping players whose IsEnded is true,
        /// and returns the first one still in the game. If every other player has ended, or the
        /// list holds one player, it returns the given player itself. Example: starting from A in
        /// [A, B, C] with B ended, the second step returns C.
        /// </summary>
        public global::model.Player GetFirstNextPlayerInGame(global::model.Player player, global::logic.List<global::model.Player> players) {
            global::model.Player nextPlayer = player;
            int i = 0;
            int lastIndex = (players.Count - 1);
            while (i < lastIndex) {
                i++;
                nextPlayer = this.GetNextPlayer(nextPlayer, players);
                if (!(nextPlayer.IsEnded)) {
                    return nextPlayer;
                }
            }
            return player;
        }
        
        
        /// <summary>
        /// Loads all players. The callback decides for playerId and settles the returned deferred.
        /// </summary>
        public override global::logic.Promise<bool> IsPlayerFinished(string playerId) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
            this._model.GetAllPlayersAsync(this._gameId).then<bool>(new global::gameLogic.durak.DurakFacade_IsPlayerFinished_1042__Fun(playerId, deferred, _gthis));
            return deferred.promise();
        }
        
        
        /// <summary>
        /// Returns the stored history, or a new empty list that is not stored, so adding to that
        /// list records nothing.
        /// </summary>
        public override global::logic.List<global::model.ActionDescription> GetPlayerActions(string playerId) {
            if (this._actions.ContainsKey(playerId)) {
                return this._actions.Get(playerId);
            }
            return new global::logic.List<global::model.ActionDescription>();
        }
        
        
        /// <summary>
        /// All zone-by-name lookups in this class go through here, scoped to this game's id.
        /// </summary>
        public global::logic.Promise<global::model.Zone> GetZoneAsync(string zoneName) {
            return this._model.GetZoneByNameAsync(zoneName, this._gameId);
        }
        
        
        /// <summary>
        /// Delegates to a new SetupActionsHelper on each call.
        /// </summary>
        public override global::logic.Promise<bool> SetupAvailableActionsAsync() {
            return ((global::logic.Promise<bool>) (new global::gameLogic.durak.SetupActionsHelper(this, this._model).SetupAvailableActionsAsync()));
        }
        
        
        /// <summary>
        /// Only players with an action history reach the model; for others the method resolves
        /// false at once. The callback receives resetTurnsMissed and the action along with the
        /// loaded players.
        /// </summary>
        public override global::logic.Promise<bool> CompleteActionAsync(global::model.ActionDescription action, bool resetTurnsMissed) {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
            if (this._actions.ContainsKey(action.PlayerId)) {
                this._model.GetAllPlayersAsync(this._gameId).then<object>(new global::gameLogic.durak.DurakFacade_CompleteActionAsync_1105__Fun(resetTurnsMissed, deferred, action, _gthis));
            }
            else {
                deferred.resolve(false);
            }
            return deferred.promise();
        }
        
        
        /// <summary>
        /// Stores actions as the player's history, replacing any earlier list, then forwards the
        /// same list to the model.
        /// </summary>
        public global::logic.Promise<bool> CompleteActionsSetupForPlayerAsync(global::model.Player player, global::logic.List<global::model.ActionDescription> actions) {
            if (this._actions.ContainsKey(player.Id)) {
                this._actions.Set(player.Id, actions);
            }
            else {
                this._actions.Set(player.Id, actions);
            }
            return this._model.CompleteActionsSetupForPlayerAsync(player, actions);
        }
        
        
        /// <summary>
        /// Increments before notifying the model, so the first call after construction starts round
        /// 1, and later ActionDescription instances carry the same CurrentRound the model was
        /// given.
        /// </summary>
        public global::logic.Promise<bool> StartRoundAsync() {
            this._currentRound++;
            return this._model.StartRoundAsync(this._currentRound);
        }
        
        
        /// <summary>
        /// With exactly two initial players it resolves false without touching the model. Otherwise
        /// it loads the players, and the callback settles activateDeferred.
        /// </summary>
        public global::logic.Promise<bool> ActivateThrowUpPlayerAsync() {
            global::gameLogic.durak.DurakFacade _gthis = this;
            global::logic.Logger.WriteLine("ActivateThrowUpPlayer begins");
            global::logic.Deferred<bool> activateDeferred = new global::logic.Deferred<bool>();
            if ((this._initialPlayersCount == 2)) {
                return ((global::logic.Promise<bool>) (global::logic.Promise<object>.resolve<bool>(false)));
            }
            this._model.GetAllPlayersAsync(this._gameId).then<object>(new global::gameLogic.durak.DurakFacade_ActivateThrowUpPlayerAsync_1209__Fun(activateDeferred, _gthis));
            return activateDeferred.promise();
        }
        
        
        /// <summary>
        /// Delegates to a new EndRoundHelper, passing the reason through.
        /// </summary>
        public override global::logic.Promise<bool> EndRoundAsync(string reason) {
            return ((global::logic.Promise<bool>) (new global::gameLogic.durak.EndRoundHelper(this, this._model).EndRoundAsync(reason)));
        }
        
        
        /// <summary>
        /// Delegates to a new EndGameHelper that shares this facade's single EndGameHandler.
        /// </summary>
        public override global::logic.Promise<bool> CheckGameEndAsync() {
            return ((global::logic.Promise<bool>) (new global::gameLogic.durak.EndGameHelper(this, this._model, this._endGameHandler).CheckGameEndAsync()));
        }
        
        
        /// <summary>
        /// Returns PASS_2 if any table subzone holds exactly one card, and PASS_1 otherwise. An
        /// empty table, or one where every subzone holds two cards, gives PASS_1.
        /// </summary>
        public string GetPassMessageType(global::model.Zone tableZone) {
            global::logic.ListIterator<global::model.Zone> zoneIterator = tableZone.Subzones.iterator();
            while (zoneIterator.hasNext()) {
                global::model.Zone zone = zoneIterator.next();
                if ((zone.Elements.Count == 1)) {
                    return "PASS_2";
                }
            }
            return "PASS_1";
        }
        
        
        /// <summary>
        /// Numeric dynamic setter. The hash argument selects an int field, and the double is cast
        /// to int, dropping any fraction (2.9 becomes 2). Unknown hashes go to the base class.
        /// </summary>
        public override double __hx_setField_f(string @field, int hash, double value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 10848467:
                    {
                        this._sortIterations = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 2002308684:
                    {
                        this._playerCardsCount = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 938761410:
                    {
                        this._maxPlayersCount = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 14430033:
                    {
                        this._maxCardsOnTable = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 614172450:
                    {
                        this._initialPlayersCount = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 126136067:
                    {
                        this._maxCardsInFirstBeat = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 742611531:
                    {
                        this._cardsCount = ((int) (value) );
                        return value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField_f(@field, hash, value, handleProperties);
                    }
                    
                }
            }
        }
        
        
        /// <summary>
        /// Object-valued dynamic setter. Reference fields are cast directly, while int and bool
        /// fields are converted through the runtime. Two cases go through the IsAttackerPassed and
        /// IsDifferentCardAppeared properties instead of their fields. The value passed in is
        /// returned unchanged.
        /// </summary>
        public override object __hx_setField(string @field, int hash, object value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 859994775:
                    {
                        this._cardSuits = ((global::logic.Dictionary<string, int>) (value) );
                        return value;
                    }
                    
                    
                    case 1475583729:
                    {
                        this._cardValues = ((global::logic.Dictionary<string, int>) (value) );
                        return value;
                    }
                    
                    
                    case 742611531:
                    {
                        this._cardsCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 2002308684:
                    {
                        this._playerCardsCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 938761410:
                    {
                        this._maxPlayersCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 14430033:
                    {
                        this._maxCardsOnTable = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 433809363:
                    {
                        this._lastPlayersAction = ((global::logic.Dictionary<string, string>) (value) );
                        return value;
                    }
                    
                    
                    case 544429934:
                    {
                        this._isAttackerPassed = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }
                    
                    
                    case 351862900:
                    {
                        this._isDifferentCardAppeared = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }
                    
                    
                    case 614172450:
                    {
                        this._initialPlayersCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 126136067:
                    {
                        this._maxCardsInFirstBeat = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 10848467:
                    {
                        this._sortIterations = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                    
                    case 2062947105:
                    {
                        this._finishedPlayers = ((global::logic.List<global::model.FinishedPlayerInfo>) (value) );
                        return value;
                    }
                    
                    
                    case 1308469884:
                    {
                        this._endGameHandler = ((global::logic.EndGameHandler) (value) );
                        return value;
                    }
                    
                    
                    case 551968126:
                    {
                        this._actions = ((global::logic.Dictionary<string, global::logic.List<global::model.ActionDescription>>) (value) );
                        return value;
                    }
                    
                    
                    case 569591087:
                    {
                        this.IsAttackerPassed = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }
                    
                    
                    case 604552403:
                    {
                        this.IsDifferentCardAppeared = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField(@field, hash, value, handleProperties);
                    }
                    
                }
            }
        }
        
        
        /// <summary>
        /// Dynamic getter keyed by hash. It returns fields and property values, and for methods and
        /// accessors it returns a Closure bound to this instance with the member's name and hash,
        /// to be invoked later. Other hashes go to the base class.
        /// </summary>
        public override object __hx_getField(string @field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 551968126:
                    {
                        return this._actions;
                    }
                    
                    
                    case 1308469884:
                    {
                        return this._endGameHandler;
                    }
                    
                    
                    case 2062947105:
                    {
                        return this._finishedPlayers;
                    }
                    
                    
                    case 10848467:
                    {
                        return this._sortIterations;
                    }
                    
                    
                    case 126136067:
                    {
                        return this._maxCardsInFirstBeat;
                    }
                    
                    
                    case 614172450:
                    {
                        return this._initialPlayersCount;
                    }
                    
                    
                    case 351862900:
                    {
                        return this._isDifferentCardAppeared;
                    }
                    
                    
                    case 544429934:
                    {
                        return this._isAttackerPassed;
                    }
                    
                    
                    case 433809363:
                    {
                        return this._lastPlayersAction;
                    }
                    
                    
                    case 14430033:
                    {
                        return this._maxCardsOnTable;
                    }
                    
                    
                    case 938761410:
                    {
                        return this._maxPlayersCount;
                    }
                    
                    
                    case 2002308684:
                    {
                        return this._playerCardsCount;
                    }
                    
                    
                    case 742611531:
                    {
                        return this._cardsCount;
                    }
                    
                    
                    case 1475583729:
                    {
                        return this._cardValues;
                    }
                    
                    
                    case 859994775:
                    {
                        return this._cardSuits;
                    }
                    
                    
                    case 2037571254:
                    {
                        return this.CardSuits;
                    }
                    
                    
                    case 987148941:
                    {
                        // The closure carries the same hash as the getter case in
                        // __hx_invokeField, so invoking it later returns CardSuits.
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_CardSuits", 987148941)) );
                    }
                    
                    
                    case 2082133490:
                    {
                        return this.CardValues;
                    }
                    
                    
                    case 1913675323:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_CardValues", 1913675323)) );
                    }
                    
                    
                    case 2027469837:
                    {
                        return this.PlayerCardsCount;
                    }
                    
                    
                    case 390275350:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_PlayerCardsCount", 390275350)) );
                    }
                    
                    
                    case 765534753:
                    {
                        return this.MaxPlayersCount;
                    }
                    
                    
                    case 950792504:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_MaxPlayersCount", 950792504)) );
                    }
                    
                    
                    case 1988687024:
                    {
                        return this.MaxCardsOnTable;
                    }
                    
                    
                    case 26461127:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_MaxCardsOnTable", 26461127)) );
                    }
                    
                    
                    case 1720258530:
                    {
                        return this.MaxCardsInFirstBeat;
                    }
                    
                    
                    case 1860089465:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_MaxCardsInFirstBeat", 1860089465)) );
                    }
                    
                    
                    case 2130916749:
                    {
                        return this.LastPlayerAction;
                    }
                    
                    
                    case 493722262:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_LastPlayerAction", 493722262)) );
                    }
                    
                    
                    case 569591087:
                    {
                        return this.IsAttackerPassed;
                    }
                    
                    
                    case 1079880248:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_IsAttackerPassed", 1079880248)) );
                    }
                    
                    
                    case 219505068:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "set_IsAttackerPassed", 219505068)) );
                    }
                    
                    
                    case 1889720448:
                    {
                        return this.FinishedPlayers;
                    }
                    
                    
                    case 2074978199:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_FinishedPlayers", 2074978199)) );
                    }
                    
                    
                    case 604552403:
                    {
                        return this.IsDifferentCardAppeared;
                    }
                    
                    
                    case 1890253546:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "get_IsDifferentCardAppeared", 1890253546)) );
                    }
                    
                    
                    case 860084726:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "set_IsDifferentCardAppeared", 860084726)) );
                    }
                    
                    
                    case 647180090:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "PrepareGameStateDataAsync", 647180090)) );
                    }
                    
                    
                    case 1671625196:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "InitAsync", 1671625196)) );
                    }
                    
                    
                    case 914872064:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CreateElement", 914872064)) );
                    }
                    
                    
                    case 1020873095:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CheckDeckForFiveSimpleCards", 1020873095)) );
                    }
                    
                    
                    case 630308868:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "IsCardExistsInDeck", 630308868)) );
                    }
                    
                    
                    case 1495109085:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "SetupFirstDealAsync", 1495109085)) );
                    }
                    
                    
                    case 551277044:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "AddSubzoneToTableAsync", 551277044)) );
                    }
                    
                    
                    case 2100864988:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CompareCardsByValue", 2100864988)) );
                    }
                    
                    
                    case 1444852160:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CompareElementsAsync", 1444852160)) );
                    }
                    
                    
                    case 1335712960:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "PlayerDisconnectedAsync", 1335712960)) );
                    }
                    
                    
                    case 1634308429:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "NeedToStartPlayerTimeoutAsync", 1634308429)) );
                    }
                    
                    
                    case 978366826:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "PlayerTurnTimeLeftAsync", 978366826)) );
                    }
                    
                    
                    case 504095475:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "SimplePlayerTurnMissedHandle", 504095475)) );
                    }
                    
                    
                    case 1222301882:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "ExtendedPlayerTurnMissedHandle", 1222301882)) );
                    }
                    
                    
                    case 1446118893:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "PlayerLeaveTheGame", 1446118893)) );
                    }
                    
                    
                    case 190903266:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "GetMaxCardsOnTableAsync", 190903266)) );
                    }
                    
                    
                    case 2078914009:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "IsDefenderCardCanBeatCard", 2078914009)) );
                    }
                    
                    
                    case 1606061038:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CanDefenderTransferCardAsync", 1606061038)) );
                    }
                    
                    
                    case 1886028238:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "SetPlayerStateAsync", 1886028238)) );
                    }
                    
                    
                    case 290277578:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "GetNextPlayer", 290277578)) );
                    }
                    
                    
                    case 1391482437:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "GetFirstNextPlayerInGame", 1391482437)) );
                    }
                    
                    
                    case 191829405:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "IsPlayerFinished", 191829405)) );
                    }
                    
                    
                    case 1656906822:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "GetPlayerActions", 1656906822)) );
                    }
                    
                    
                    case 621041178:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "GetZoneAsync", 621041178)) );
                    }
                    
                    
                    case 217373643:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "SetupAvailableActionsAsync", 217373643)) );
                    }
                    
                    
                    case 1136740173:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CompleteActionAsync", 1136740173)) );
                    }
                    
                    
                    case 1678959915:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CompleteActionsSetupForPlayerAsync", 1678959915)) );
                    }
                    
                    
                    case 1677667056:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "StartRoundAsync", 1677667056)) );
                    }
                    
                    
                    case 89533741:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "ActivateThrowUpPlayerAsync", 89533741)) );
                    }
                    
                    
                    case 703493033:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "EndRoundAsync", 703493033)) );
                    }
                    
                    
                    case 274805819:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "CheckGameEndAsync", 274805819)) );
                    }
                    
                    
                    case 446872314:
                    {
                        return ((global::haxe.lang.Closure) (new global::haxe.lang.Closure(this, "GetPassMessageType", 446872314)) );
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField(@field, hash, throwErrors, isCheck, handleProperties);
                    }
                    
                }
            }
        }
        
        
        /// <summary>
        /// Numeric getter that returns int fields and int properties widened to double. Anything
        /// else goes to the base class.
        /// </summary>
        public override double __hx_getField_f(string @field, int hash, bool throwErrors, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 10848467:
                    {
                        return ((double) (this._sortIterations) );
                    }
                    
                    
                    case 126136067:
                    {
                        return ((double) (this._maxCardsInFirstBeat) );
                    }
                    
                    
                    case 614172450:
                    {
                        return ((double) (this._initialPlayersCount) );
                    }
                    
                    
                    case 14430033:
                    {
                        return ((double) (this._maxCardsOnTable) );
                    }
                    
                    
                    case 938761410:
                    {
                        return ((double) (this._maxPlayersCount) );
                    }
                    
                    
                    case 2002308684:
                    {
                        return ((double) (this._playerCardsCount) );
                    }
                    
                    
                    case 742611531:
                    {
                        return ((double) (this._cardsCount) );
                    }
                    
                    
                    case 1988687024:
                    {
                        return this.MaxCardsOnTable;
                    }
                    
                    
                    case 1720258530:
                    {
                        return this.MaxCardsInFirstBeat;
                    }
                    
                    
                    case 765534753:
                    {
                        return this.MaxPlayersCount;
                    }
                    
                    
                    case 2027469837:
                    {
                        return this.PlayerCardsCount;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField_f(@field, hash, throwErrors, handleProperties);
                    }
                    
                }
            }
        }
        
        
        /// <summary>
        /// Dynamic call dispatcher. The first group of hashes falls back to the runtime's slow call
        /// by field name. The rest unpack dynargs by position, with casts or runtime conversions,
        /// and call the method directly.
        /// </summary>
        public override object __hx_invokeField(string @field, int hash, global::haxe.root.Array dynargs) {
            unchecked {
                switch (hash) {
                    case 1335712960:
                    case 1444852160:
                    case 1495109085:
                    case 1634308429:
                    case 1656906822:
                    case 1671625196:
                    case 191829405:
                    case 217373643:
                    case 274805819:
                    case 647180090:
                    case 703493033:
                    case 978366826:
                    case 1136740173:
                    {
                        // Passes the field name and the raw argument array to slowCallField.
                        return global::haxe.lang.Runtime.slowCallField(this, @field, dynargs);
                    }
                    
                    
                    case 621041178:
                    {
                        return this.GetZoneAsync(global::haxe.lang.Runtime.toString(dynargs[0]));
                    }
                    
                    
                    case 1606061038:
                    {
                        return this.CanDefenderTransferCardAsync(((global::model.Player) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ), ((global::model.Zone) (dynargs[2]) ), ((global::model.Element) (dynargs[3]) ));
                    }
                    
                    
                    case 2078914009:
                    {
                        return this.IsDefenderCardCanBeatCard(((global::model.Element) (dynargs[0]) ), ((global::model.Element) (dynargs[1]) ), global::haxe.lang.Runtime.toString(dynargs[2]));
                    }
                    
                    
                    case 190903266:
                    {
                        return this.GetMaxCardsOnTableAsync(((global::model.Zone) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ), global::haxe.lang.Runtime.toBool(dynargs[2]));
                    }
                    
                    
                    case 1446118893:
                    {
                        // dynargs[2] becomes a nullable bool, so a missing value is treated as
                        // false inside PlayerLeaveTheGame.
                        return this.PlayerLeaveTheGame(((global::logic.List<global::model.Player>) (dynargs[0]) ), ((global::model.Player) (dynargs[1]) ), global::haxe.lang.Null<object>.ofDynamic<bool>(dynargs[2]));
                    }
                    
                    
                    case 1222301882:
                    {
                        // Void handlers break out of the switch instead of returning a value.
                        this.ExtendedPlayerTurnMissedHandle(((global::model.Zone) (dynargs[0]) ), ((global::model.Player) (dynargs[1]) ), ((global::logic.List<global::model.Player>) (dynargs[2]) ), ((global::logic.Deferred<bool>) (dynargs[3]) ));
                        break;
                    }
                    
                    
                    case 504095475:
                    {
                        this.SimplePlayerTurnMissedHandle(((global::model.Zone) (dynargs[0]) ), ((global::model.Player) (dynargs[1]) ), ((global::logic.List<global::model.Player>) (dynargs[2]) ), ((global::logic.Deferred<bool>) (dynargs[3]) ), ((global::logic.Deferred<bool>) (dynargs[4]) ), global::haxe.lang.Runtime.toBool(dynargs[5]));
                        break;
                    }
                    
                    
                    case 1886028238:
                    {
                        return this.SetPlayerStateAsync(((global::model.Player) (dynargs[0]) ), global::haxe.lang.Runtime.toString(dynargs[1]), global::haxe.lang.Null<object>.ofDynamic<bool>(dynargs[2]));
                    }
                    
                    
                    case 290277578:
                    {
                        return this.GetNextPlayer(((global::model.Player) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ));
                    }
                    
                    
                    case 1391482437:
                    {
                        return this.GetFirstNextPlayerInGame(((global::model.Player) (dynargs[0]) ), ((global::logic.List<global::model.Player>) (dynargs[1]) ));
                    }
                    
                    
                    case 2100864988:
                    {
                        return this.CompareCardsByValue(((global::model.Element) (dynargs[0]) ), ((global::model.Element) (dynargs[1]) ));
                    }
                    
                    
                    case 551277044:
                    {
                        return this.AddSubzoneToTableAsync(((global::model.Zone) (dynargs[0]) ));
                    }
                    
                    
                    case 630308868:
                    {
                        return this.IsCardExistsInDeck(global::haxe.lang.Runtime.toString(dynargs[0]));
                    }
                    
                    
                    case 1020873095:
                    {
                        return this.CheckDeckForFiveSimpleCards(((global::logic.List<global::model.Player>) (dynargs[0]) ), ((global::logic.List<global::model.Element>) (dynargs[1]) ));
                    }
                    
                    
                    case 914872064:
                    {
                        return this.CreateElement(global::haxe.lang.Runtime.toString(dynargs[0]), global::haxe.lang.Runtime.toString(dynargs[1]));
                    }
                    
                    
                    case 446872314:
                    {
                        return this.GetPassMessageType(((global::model.Zone) (dynargs[0]) ));
                    }
                    
                    
                    case 860084726:
                    {
                        bool @value = global::haxe.lang.Runtime.toBool(dynargs[0]);
                        // The setter cases assign through the property and return the converted
                        // value.
                        this.IsDifferentCardAppeared = @value;
                        return @value;
                    }
                    
                    
                    case 1890253546:
                    {
                        return this.IsDifferentCardAppeared;
                    }
                    
                    
                    case 2074978199:
                    {
                        return this.FinishedPlayers;
                    }
                    
                    
                    case 219505068:
                    {
                        bool @value1 = global::haxe.lang.Runtime.toBool(dynargs[0]);
                        this.IsAttackerPassed = @value1;
                        return @value1;
                    }
                    
                    
                    case 1079880248:
                    {
                        return this.IsAttackerPassed;
                    }
                    
                    
                    case 493722262:
                    {
                        return this.LastPlayerAction;
                    }
                    
                    
                    case 1860089465:
                    {
                        return this.MaxCardsInFirstBeat;
                    }
                    
                    
                    case 26461127:
                    {
                        return this.MaxCardsOnTable;
                    }
                    
                    
                    case 950792504:
                    {
                        return this.MaxPlayersCount;
                    }
                    
                    
                    case 390275350:
                    {
                        return this.PlayerCardsCount;
                    }
                    
                    
                    case 1913675323:
                    {
                        return this.CardValues;
                    }
                    
                    
                    case 987148941:
                    {
                        return this.CardSuits;
                    }
                    
                    
                    case 89533741:
                    {
                        return this.ActivateThrowUpPlayerAsync();
                    }
                    
                    
                    case 1677667056:
                    {
                        return this.StartRoundAsync();
                    }
                    
                    
                    case 1678959915:
                    {
                        return this.CompleteActionsSetupForPlayerAsync(((global::model.Player) (dynargs[0]) ), ((global::logic.List<global::model.ActionDescription>) (dynargs[1]) ));
                    }
                    
                    
                    default:
                    {
                        return base.__hx_invokeField(@field, hash, dynargs);
                    }
                    
                }
            }
            // Reached only by the two void cases, so those calls yield null.
            return default(object);
        }
        
        
        /// <summary>
        /// Appends the public property names, then the field names, and then lets the base class
        /// add its own.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            baseArr.push("IsDifferentCardAppeared");
            baseArr.push("FinishedPlayers");
            baseArr.push("IsAttackerPassed");
            baseArr.push("LastPlayerAction");
            baseArr.push("MaxCardsInFirstBeat");
            baseArr.push("MaxCardsOnTable");
            baseArr.push("MaxPlayersCount");
            baseArr.push("PlayerCardsCount");
            baseArr.push("CardValues");
            baseArr.push("CardSuits");
            baseArr.push("_actions");
            baseArr.push("_endGameHandler");
            baseArr.push("_finishedPlayers");
            baseArr.push("_sortIterations");
            baseArr.push("_maxCardsInFirstBeat");
            baseArr.push("_initialPlayersCount");
            baseArr.push("_isDifferentCardAppeared");
            baseArr.push("_isAttackerPassed");
            baseArr.push("_lastPlayersAction");
            baseArr.push("_maxCardsOnTable");
            baseArr.push("_maxPlayersCount");
            baseArr.push("_playerCardsCount");
            baseArr.push("_cardsCount");
            baseArr.push("_cardValues");
            baseArr.push("_cardSuits");
            base.__hx_getFields(baseArr);
        }
    }
}
