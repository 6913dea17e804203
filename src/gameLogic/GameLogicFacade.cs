/*
 * Holds the state every game's rules facade shares, and lets the runtime read and write that state
 * by a hashed field name. The constructor with a game id and model hands its work to the static
 * initializer, which stores both and creates the two empty zone dictionaries; an instance made
 * through the empty constructor has all of these unset until that initializer runs on it. Each
 * public property returns its backing field through a private getter, so a value written through
 * __hx_setField is what the property then reports. The rule steps are abstract and, except
 * GetPlayerActions, return promises, so the game kind that overrides them decides how a round
 * proceeds.
 */
namespace gameLogic {
    /// <summary>
    /// Base of every game's rules facade. It holds what all games share: the model, the game id,
    /// the round counter, the game kind, and the descriptions of the zones the table and each
    /// player get. The model calls the rule steps below; each game kind supplies them.
    /// </summary>
    public abstract class GameLogicFacade : global::haxe.lang.HxObject {
        
        /// <summary>
        /// The model the rule steps work on; the initializer stores it, and __hx_setField can
        /// replace it later.
        /// </summary>
        public global::model.Model _model;
        
        public string _gameId;
        
        /// <summary>
        /// Starts at the int default of zero; nothing in this class advances it, so only a subclass
        /// or the two set-field methods change it.
        /// </summary>
        public int _currentRound;
        
        /// <summary>
        /// Stays null until a subclass or __hx_setField assigns it, since the initializer leaves it
        /// alone.
        /// </summary>
        public string _gameKind;
        
        /// <summary>
        /// Zone descriptions for the table, keyed by string; created empty by the initializer, so
        /// it is never null after a normal construction.
        /// </summary>
        public global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters> _baseZonesDescription;
        
        /// <summary>
        /// Zone descriptions given to each player, kept apart from the table's so a game can
        /// register the two sets separately.
        /// </summary>
        public global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters> _playerZonesDescription;
        
        
        /// <summary>
        /// Allocation-only constructor. It skips all initialisation.
        /// </summary>
        public GameLogicFacade(global::haxe.lang.EmptyObject empty) {
        }
        
        
        /// <summary>
        /// Keeping the steps in one static method lets them run on an instance that the empty
        /// constructor allocated, giving both paths the same starting state.
        /// </summary>
        public GameLogicFacade(string gameId, global::model.Model model) {
            global::gameLogic.GameLogicFacade.__hx_ctor_gameLogic_GameLogicFacade(this, gameId, model);
        }
        
        
        /// <summary>
        /// Both zone descriptions start empty; a game registers its zones after this runs. The
        /// round counter and the game kind are left for the game to set.
        /// </summary>
        public static void __hx_ctor_gameLogic_GameLogicFacade(global::gameLogic.GameLogicFacade __hx_this, string gameId, global::model.Model model) {
            __hx_this._gameId = gameId;
            __hx_this._model = model;
            __hx_this._baseZonesDescription = new global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters>();
            __hx_this._playerZonesDescription = new global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters>();
        }
        
        /// <summary>
        /// Read-only to callers; writes go through the fields directly or through __hx_setField.
        /// </summary>
        public string GameId {
            get {
                return this._get_GameId();
            }
        }
        
        
        public int CurrentRound {
            get {
                return this._get_CurrentRound();
            }
        }
        
        
        public string GameKind {
            get {
                return this._get_GameKind();
            }
        }
        
        
        public global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters> BaseZonesDescription {
            get {
                return this._get_BaseZonesDescription();
            }
        }
        
        
        public global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters> PlayerZonesDescription {
            get {
                return this._get_PlayerZonesDescription();
            }
        }
        
        /// <summary>
        /// The private getters are what the properties and the dynamic paths below read through, so
        /// a change to how a value is produced belongs here.
        /// </summary>
        private string _get_GameId() {
            return this._gameId;
        }
        
        
        private int _get_CurrentRound() {
            return this._currentRound;
        }
        
        
        private string _get_GameKind() {
            return this._gameKind;
        }
        
        
        private global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters> _get_BaseZonesDescription() {
            return this._baseZonesDescription;
        }
        
        
        private global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters> _get_PlayerZonesDescription() {
            return this._playerZonesDescription;
        }
        
        
        /// <summary>
        /// The rule steps the model calls. Each game kind overrides all of them.
        /// </summary>
        public abstract global::logic.Promise<global::model.GameDataState> PrepareGameStateDataAsync(global::logic.List<string> leavedPlayersId);
        
        
        /// <summary>
        /// The manual setup, when given, is the table arranged by hand rather than dealt.
        /// </summary>
        public abstract global::logic.Promise<bool> InitAsync(global::logic.ManualSetup manualSetup);
        
        
        public abstract global::logic.Promise<bool> SetupFirstDealAsync(global::logic.ManualSetup manualSetup, string lastFoolId);
        
        
        /// <summary>
        /// Unlike most steps, it resolves to an int rather than a bool, the outcome of comparing
        /// the two elements.
        /// </summary>
        public abstract global::logic.Promise<int> CompareElementsAsync(global::model.Element firstElement, global::model.Element secondElement);
        
        
        public abstract global::logic.Promise<bool> PlayerDisconnectedAsync(string playerId, bool isLeave);
        
        
        public abstract global::logic.Promise<bool> NeedToStartPlayerTimeoutAsync(string playerId);
        
        
        public abstract global::logic.Promise<bool> PlayerTurnTimeLeftAsync(string playerId, bool isSurrender);
        
        
        public abstract global::logic.Promise<bool> IsPlayerFinished(string playerId);
        
        
        /// <summary>
        /// The only rule step that returns its result at once instead of through a promise.
        /// </summary>
        public abstract global::logic.List<global::model.ActionDescription> GetPlayerActions(string playerId);
        
        
        public abstract global::logic.Promise<bool> SetupAvailableActionsAsync();
        
        
        public abstract global::logic.Promise<bool> CompleteActionAsync(global::model.ActionDescription action, bool resetTurnsMissed);
        
        
        public abstract global::logic.Promise<bool> EndRoundAsync(string reason);
        
        
        public abstract global::logic.Promise<bool> CheckGameEndAsync();
        
        
        /// <summary>
        /// Picks the field by the hash argument alone; the field string is not looked at for the
        /// names listed here, and any unmatched hash is passed to the base class. String fields go
        /// through Runtime.toString and the round through Runtime.toInt, while the model and the
        /// dictionaries are cast directly, so a value of the wrong type there throws
        /// InvalidCastException. Each case returns the value it was given.
        /// </summary>
        public override object __hx_setField(string @field, int hash, object @value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 138373866:
                    {
                        this._model = ((global::model.Model) (@value) );
                        return @value;
                    }
                    
                    
                    case 1064347148:
                    {
                        // Converted rather than cast, so a non-string value is still stored as its
                        // string form.
                        this._gameId = global::haxe.lang.Runtime.toString(@value);
                        return @value;
                    }
                    
                    
                    case 383807540:
                    {
                        this._currentRound = global::haxe.lang.Runtime.toInt(@value);
                        return @value;
                    }
                    
                    
                    case 2059786693:
                    {
                        this._gameKind = global::haxe.lang.Runtime.toString(@value);
                        return @value;
                    }
                    
                    
                    case 267309957:
                    {
                        this._baseZonesDescription = ((global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters>) (@value) );
                        return @value;
                    }
                    
                    
                    case 1115417749:
                    {
                        this._playerZonesDescription = ((global::logic.Dictionary<string, global::gameLogic.durak.ZoneParameters>) (@value) );
                        return @value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField(@field, hash, @value, handleProperties);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Each property answers to two hashes: one returns a Closure bound to this object that
        /// carries the getter's name and the hash that __hx_invokeField answers with the property's
        /// value; the other returns the value at once. The private fields can be read directly as
        /// well, and an unmatched hash goes to the base class with the same error and check flags.
        /// </summary>
        public override object __hx_getField(string @field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 1981118550:
                    {
                        // Returns the getter itself, not its value, so a caller can invoke it
                        // later and see the field as it is then.
                        return new global::haxe.lang.Closure(this, "get_GameId", 1981118550);
                    }
                    
                    
                    case 93194381:
                    {
                        // Goes through the property, so it reports the same value as the backing
                        // field read below.
                        return this.GameId;
                    }
                    
                    
                    case 19076606:
                    {
                        return new global::haxe.lang.Closure(this, "get_CurrentRound", 19076606);
                    }
                    
                    
                    case 2089036149:
                    {
                        return this.CurrentRound;
                    }
                    
                    
                    case 1106989711:
                    {
                        return new global::haxe.lang.Closure(this, "get_GameKind", 1106989711);
                    }
                    
                    
                    case 216112774:
                    {
                        return this.GameKind;
                    }
                    
                    
                    case 391861071:
                    {
                        return new global::haxe.lang.Closure(this, "get_BaseZonesDescription", 391861071);
                    }
                    
                    
                    case 1421817286:
                    {
                        return this.BaseZonesDescription;
                    }
                    
                    
                    case 1574925023:
                    {
                        return new global::haxe.lang.Closure(this, "get_PlayerZonesDescription", 1574925023);
                    }
                    
                    
                    case 635052310:
                    {
                        return this.PlayerZonesDescription;
                    }
                    
                    
                    case 138373866:
                    {
                        return this._model;
                    }
                    
                    
                    case 1064347148:
                    {
                        return this._gameId;
                    }
                    
                    
                    case 383807540:
                    {
                        return this._currentRound;
                    }
                    
                    
                    case 2059786693:
                    {
                        return this._gameKind;
                    }
                    
                    
                    case 267309957:
                    {
                        return this._baseZonesDescription;
                    }
                    
                    
                    case 1115417749:
                    {
                        return this._playerZonesDescription;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField(@field, hash, throwErrors, isCheck, handleProperties);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// The numeric read path; only the round counter is a number here, so only its property
        /// hash and its field hash are handled, and the int is widened to double without loss.
        /// </summary>
        public override double __hx_getField_f(string @field, int hash, bool throwErrors, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 2089036149:
                    {
                        return ((double) (this.CurrentRound) );
                    }
                    
                    
                    case 383807540:
                    {
                        return ((double) (this._currentRound) );
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField_f(@field, hash, throwErrors, handleProperties);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Only the round field is writable as a number. The double is narrowed by an int cast,
        /// which drops the fraction toward zero, so 2.9 is stored as 2 and -2.9 as -2; a value
        /// outside the int range gives an unspecified result in this unchecked block. The original
        /// double is returned, not the stored int.
        /// </summary>
        public override double __hx_setField_f(string @field, int hash, double @value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 383807540:
                    {
                        this._currentRound = ((int) (@value) );
                        return @value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField_f(@field, hash, @value, handleProperties);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// The getters are called directly; the rule steps go through the overriding game's own
        /// dispatch.
        /// </summary>
        public override object __hx_invokeField(string @field, int hash, global::haxe.root.Array dynargs) {
            unchecked {
                switch (hash) {
                    // These hashes match those of the closures built in __hx_getField, so calling
                    // such a closure ends here and yields the current property value; the
                    // arguments in dynargs are not used.
                    case 1981118550:
                    {
                        return this.GameId;
                    }
                    
                    
                    case 19076606:
                    {
                        return this.CurrentRound;
                    }
                    
                    
                    case 1106989711:
                    {
                        return this.GameKind;
                    }
                    
                    
                    case 391861071:
                    {
                        return this.BaseZonesDescription;
                    }
                    
                    
                    case 1574925023:
                    {
                        return this.PlayerZonesDescription;
                    }
                    
                    
                    // Every rule step falls through here, which reaches the overriding game's own
                    // handling.
                    default:
                    {
                        return base.__hx_invokeField(@field, hash, dynargs);
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Adds this class's names before the base class adds its own: the five properties first,
        /// then the six fields, each pushed once.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            baseArr.push("GameId");
            baseArr.push("CurrentRound");
            baseArr.push("GameKind");
            baseArr.push("BaseZonesDescription");
            baseArr.push("PlayerZonesDescription");
            baseArr.push("_model");
            baseArr.push("_gameId");
            baseArr.push("_currentRound");
            baseArr.push("_gameKind");
            baseArr.push("_baseZonesDescription");
            baseArr.push("_playerZonesDescription");
            base.__hx_getFields(baseArr);
        }
    }
}
