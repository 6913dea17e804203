/*
 * Holds one game's data: id, trump, game kind, bet, players, zones, table subzones, actions, turn
 * timers, keyed elements and flags, counts, last actions and round. It offers that data in two
 * ways. Typed code uses the public properties, each of which forwards to a private _get_/_set_
 * pair that only reads or assigns the backing field. Dynamic code in the haxe.lang runtime reaches
 * the same fields through the overridden __hx_ hooks, which switch on a hash passed with the field
 * name and route either to the property or straight to the field. Both paths share one set of
 * fields, so a write through one is seen by the other.
 */
namespace model
{
    using haxe.lang;
    using logic;
    
    
    /// <summary>
    /// Sealed subclass of HxObject whose dynamic hooks list their members case by case. A member
    /// added here needs matching cases in the set, get, invoke and field-list overrides below, or
    /// dynamic access to it falls through to the default branch and on to the base class.
    /// </summary>
    public sealed class GameDataState : HxObject
    {
        
        /// <summary>
        /// Constructor taking the runtime's EmptyObject marker. It runs no initialisation at all,
        /// so even _gameId stays null, every int field is 0 and every list and dictionary is null.
        /// </summary>
        public GameDataState(haxe.lang.EmptyObject empty)
        {
        }
        
        
        /// <summary>
        /// Delegates to the static initialiser below. Afterwards only _gameId is set: lists and
        /// dictionaries are null and counters, bet and timers are 0, so callers must assign
        /// Players, Zones and the rest before reading from them.
        /// </summary>
        public GameDataState(string gameId)
        {
            model.GameDataState.__hx_ctor_model_GameDataState(this, gameId);
        }
        
        
        /// <summary>
        /// Stores gameId exactly as given, with no check for null or empty text. Apart from the
        /// "_gameId" case in __hx_setField, this is the only code here that writes the id.
        /// </summary>
        public static void __hx_ctor_model_GameDataState(model.GameDataState __hx_this, string gameId)
        {
            __hx_this._gameId = gameId;
        }
        
        
        /// <summary>
        /// Backing store of GameId. The public property has only a getter, so typed code cannot
        /// change the id after construction.
        /// </summary>
        protected string _gameId;
        
        /// <summary>
        /// Trump as a plain string; nothing here checks its content or format.
        /// </summary>
        protected string _trump;
        
        /// <summary>
        /// Game kind as a string. GameKind in this namespace defines the values "Transfer" and
        /// "Throwing", but the setter accepts any string, null included.
        /// </summary>
        protected string _gameKind;
        
        /// <summary>
        /// Bet amount as an int with no range check, so zero or negative values are kept as given.
        /// </summary>
        protected int _bet;
        
        /// <summary>
        /// Players list, null until assigned; the getter returns the field itself.
        /// </summary>
        protected logic.List<model.Player> _players;
        
        /// <summary>
        /// Zones list, null until assigned.
        /// </summary>
        protected logic.List<model.Zone> _zones;
        
        /// <summary>
        /// A second list of Zone objects kept apart from _zones; nothing in this class links the
        /// two lists or keeps them in step.
        /// </summary>
        protected logic.List<model.Zone> _tableSubzones;
        
        /// <summary>
        /// Action descriptions, null until assigned.
        /// </summary>
        protected logic.List<model.ActionDescription> _actions;
        
        /// <summary>
        /// Time left on the turn timer. The setter does not clamp it to _turnTimeout or to zero;
        /// any int is stored as given.
        /// </summary>
        protected int _turnTimerTimeLeft;
        
        /// <summary>
        /// Turn timeout value, 0 until set.
        /// </summary>
        protected int _turnTimeout;
        
        /// <summary>
        /// Per-key flags exposed as the property NeedToStartTimeout, although the field is spelled
        /// _needToStartTimer. The dynamic hooks answer each spelling under its own hash, so a
        /// rename must touch both sets of cases and both entries in __hx_getFields.
        /// </summary>
        protected logic.Dictionary<string, bool> _needToStartTimer;
        
        /// <summary>
        /// Lists of Element keyed by string; null until assigned.
        /// </summary>
        protected logic.Dictionary<string, logic.List<Element>> _elements;
        
        /// <summary>
        /// Card count held as its own int, not derived from any list, so it changes only when
        /// someone sets it.
        /// </summary>
        protected int _cardsCount;
        
        /// <summary>
        /// Player count kept apart from _players. Assigning Players does not update it, so the two
        /// can differ unless the caller sets both.
        /// </summary>
        protected int _playersCount;
        
        /// <summary>
        /// Last action per key, stored as strings; null until assigned.
        /// </summary>
        protected logic.Dictionary<string, string> _lastPlayersAction;
        
        /// <summary>
        /// Round number, 0 until set; nothing in this class increments it.
        /// </summary>
        protected int _currentRound;
        
        /// <summary>
        /// Public access to the round. Like every property below, it routes through a private
        /// accessor. A dynamic write by the name "CurrentRound" runs this same setter, while one by
        /// "_currentRound" skips it.
        /// </summary>
        public int CurrentRound
        {
            get
            {
                return this._get_CurrentRound();
            }
            set
            {
                this._set_CurrentRound(value);
            }
        }
        
        
        /// <summary>
        /// Dictionary of last actions; the getter returns whatever was last stored, possibly null.
        /// </summary>
        public logic.Dictionary<string, string> LastPlayersAction
        {
            get
            {
                return this._get_LastPlayersAction();
            }
            set
            {
                this._set_LastPlayersAction(value);
            }
        }
        
        
        /// <summary>
        /// Player count as stored; it is not computed from Players.
        /// </summary>
        public int PlayersCount
        {
            get
            {
                return this._get_PlayersCount();
            }
            set
            {
                this._set_PlayersCount(value);
            }
        }
        
        
        /// <summary>
        /// Card count as stored.
        /// </summary>
        public int CardsCount
        {
            get
            {
                return this._get_CardsCount();
            }
            set
            {
                this._set_CardsCount(value);
            }
        }
        
        
        /// <summary>
        /// Keyed element lists; the getter returns the stored dictionary, possibly null.
        /// </summary>
        public logic.Dictionary<string, logic.List<Element>> Elements
        {
            get
            {
                return this._get_Elements();
            }
            set
            {
                this._set_Elements(value);
            }
        }
        
        
        /// <summary>
        /// Reads and writes _needToStartTimer, so the property name and the field name differ by
        /// design of the code as written.
        /// </summary>
        public logic.Dictionary<string, bool> NeedToStartTimeout
        {
            get
            {
                return this._get_NeedToStartTimeout();
            }
            set
            {
                this._set_NeedToStartTimeout(value);
            }
        }
        
        
        /// <summary>
        /// Remaining turn time, stored without bounds.
        /// </summary>
        public int TurnTimerTimeLeft
        {
            get
            {
                return this._get_TurnTimerTimeLeft();
            }
            set
            {
                this._set_TurnTimerTimeLeft(value);
            }
        }
        
        
        /// <summary>
        /// Turn timeout, stored without bounds.
        /// </summary>
        public int TurnTimeout
        {
            get
            {
                return this._get_TurnTimeout();
            }
            set
            {
                this._set_TurnTimeout(value);
            }
        }
        
        
        /// <summary>
        /// Action descriptions; assigning replaces the whole list reference.
        /// </summary>
        public logic.List<model.ActionDescription> Actions
        {
            get
            {
                return this._get_Actions();
            }
            set
            {
                this._set_Actions(value);
            }
        }
        
        
        /// <summary>
        /// Table subzones; assigning replaces the whole list reference.
        /// </summary>
        public logic.List<model.Zone> TableSubzones
        {
            get
            {
                return this._get_TableSubzones();
            }
            set
            {
                this._set_TableSubzones(value);
            }
        }
        
        
        /// <summary>
        /// Zones; assigning replaces the whole list reference.
        /// </summary>
        public logic.List<model.Zone> Zones
        {
            get
            {
                return this._get_Zones();
            }
            set
            {
                this._set_Zones(value);
            }
        }
        
        
        /// <summary>
        /// Players; assigning does not touch PlayersCount.
        /// </summary>
        public logic.List<model.Player> Players
        {
            get
            {
                return this._get_Players();
            }
            set
            {
                this._set_Players(value);
            }
        }
        
        
        /// <summary>
        /// Bet amount, any int accepted.
        /// </summary>
        public int Bet
        {
            get
            {
                return this._get_Bet();
            }
            set
            {
                this._set_Bet(value);
            }
        }
        
        
        /// <summary>
        /// Game kind string, unchecked against the GameKind constants.
        /// </summary>
        public string GameKind
        {
            get
            {
                return this._get_GameKind();
            }
            set
            {
                this._set_GameKind(value);
            }
        }
        
        
        /// <summary>
        /// Trump string, unchecked.
        /// </summary>
        public string Trump
        {
            get
            {
                return this._get_Trump();
            }
            set
            {
                this._set_Trump(value);
            }
        }
        
        
        /// <summary>
        /// Read-only property. The dynamic hooks offer no setter case or set_ closure for this name
        /// either, so a dynamic write by "GameId" goes to the base class, while one by "_gameId"
        /// changes the field directly.
        /// </summary>
        public string GameId
        {
            get
            {
                return this._get_GameId();
            }
        }
        
        
        /// <summary>
        /// Private accessors: each getter returns its field, and each setter assigns and returns
        /// the same value. The public property setters discard that returned value.
        /// </summary>
        private string _get_GameId()
        {
            return this._gameId;
        }
        
        
        private string _get_Trump()
        {
            return this._trump;
        }
        
        
        /// <summary>
        /// Assigns without validation; null is stored like any other string.
        /// </summary>
        private string _set_Trump(string value)
        {
            return this._trump = value;
        }
        
        
        private string _get_GameKind()
        {
            return this._gameKind;
        }
        
        
        private string _set_GameKind(string value)
        {
            return this._gameKind = value;
        }
        
        
        private int _get_Bet()
        {
            return this._bet;
        }
        
        
        private int _set_Bet(int value)
        {
            return this._bet = value;
        }
        
        
        private logic.List<model.Player> _get_Players()
        {
            return this._players;
        }
        
        
        /// <summary>
        /// Stores the reference as given; null is allowed and later reads return null.
        /// </summary>
        private logic.List<model.Player> _set_Players(logic.List<model.Player> value)
        {
            return this._players = value;
        }
        
        
        private logic.List<model.Zone> _get_Zones()
        {
            return this._zones;
        }
        
        
        private logic.List<model.Zone> _set_Zones(logic.List<model.Zone> value)
        {
            return this._zones = value;
        }
        
        
        private logic.List<model.Zone> _get_TableSubzones()
        {
            return this._tableSubzones;
        }
        
        
        private logic.List<model.Zone> _set_TableSubzones(logic.List<model.Zone> value)
        {
            return this._tableSubzones = value;
        }
        
        
        private logic.List<model.ActionDescription> _get_Actions()
        {
            return this._actions;
        }
        
        
        private logic.List<model.ActionDescription> _set_Actions(logic.List<model.ActionDescription> value)
        {
            return this._actions = value;
        }
        
        
        private int _get_TurnTimeout()
        {
            return this._turnTimeout;
        }
        
        
        private int _set_TurnTimeout(int value)
        {
            return this._turnTimeout = value;
        }
        
        
        private int _get_TurnTimerTimeLeft()
        {
            return this._turnTimerTimeLeft;
        }
        
        
        private int _set_TurnTimerTimeLeft(int value)
        {
            return this._turnTimerTimeLeft = value;
        }
        
        
        /// <summary>
        /// Accessor for the property NeedToStartTimeout, reading the field _needToStartTimer.
        /// </summary>
        private logic.Dictionary<string, bool> _get_NeedToStartTimeout()
        {
            return this._needToStartTimer;
        }
        
        
        /// <summary>
        /// Writes _needToStartTimer despite the Timeout spelling in its name.
        /// </summary>
        private logic.Dictionary<string, bool> _set_NeedToStartTimeout(logic.Dictionary<string, bool> value)
        {
            return this._needToStartTimer = value;
        }
        
        
        private logic.Dictionary<string, logic.List<Element>> _get_Elements()
        {
            return this._elements;
        }
        
        
        private logic.Dictionary<string, logic.List<Element>> _set_Elements(logic.Dictionary<string, logic.List<Element>> value)
        {
            return this._elements = value;
        }
        
        
        private int _get_CardsCount()
        {
            return this._cardsCount;
        }
        
        
        /// <summary>
        /// Setting the card count here has no effect on any list.
        /// </summary>
        private int _set_CardsCount(int value)
        {
            return this._cardsCount = value;
        }
        
        
        private int _get_PlayersCount()
        {
            return this._playersCount;
        }
        
        
        /// <summary>
        /// Setting the player count here has no effect on _players.
        /// </summary>
        private int _set_PlayersCount(int value)
        {
            return this._playersCount = value;
        }
        
        
        private logic.Dictionary<string, string> _get_LastPlayersAction()
        {
            return this._lastPlayersAction;
        }
        
        
        private logic.Dictionary<string, string> _set_LastPlayersAction(logic.Dictionary<string, string> value)
        {
            return this._lastPlayersAction = value;
        }
        
        
        private int _get_CurrentRound()
        {
            return this._currentRound;
        }
        
        
        private int _set_CurrentRound(int value)
        {
            return this._currentRound = value;
        }
        
        
        /// <summary>
        /// Numeric write hook for double values. It matches only the six int members, under both
        /// the property name and the backing-field name, and casts the double to int, which
        /// truncates toward zero: 3.7 stores 3 and -2.9 stores -2. The incoming double is returned
        /// unchanged, so the caller gets 3.7 back while 3 is stored. Any other hash, including the
        /// strings, lists and dictionaries, goes to the base class.
        /// </summary>
        public override double __hx_setField_f(string field, int hash, double value, bool handleProperties)
        {
            // The hash alone picks the member; the field string is only passed on to the base
            // class in the default branch.
            switch (hash)
            {
                // Property-name cases assign through the public setter.
                case 2089036149:
                    {
                        this.CurrentRound = ((int) (value) );
                        return value;
                    }
                    
                
                case 1745529245:
                    {
                        this.PlayersCount = ((int) (value) );
                        return value;
                    }
                    
                
                case 1349161292:
                    {
                        this.CardsCount = ((int) (value) );
                        return value;
                    }
                    
                
                case 1200672188:
                    {
                        this.TurnTimerTimeLeft = ((int) (value) );
                        return value;
                    }
                    
                
                case 1417283716:
                    {
                        this.TurnTimeout = ((int) (value) );
                        return value;
                    }
                    
                
                // Bet is set through its property here, with the same truncation as the other int
                // cases.
                case 3304753:
                    {
                        this.Bet = ((int) (value) );
                        return value;
                    }
                    
                
                // Backing-field cases assign the field directly and bypass the setters. The
                // outcome matches the property cases only because the setters just assign; logic
                // added to a setter would not run on this path.
                case 383807540:
                    {
                        this._currentRound = ((int) (value) );
                        return value;
                    }
                    
                
                case 40300636:
                    {
                        this._playersCount = ((int) (value) );
                        return value;
                    }
                    
                
                case 742611531:
                    {
                        this._cardsCount = ((int) (value) );
                        return value;
                    }
                    
                
                case 1448156837:
                    {
                        this._turnTimeout = ((int) (value) );
                        return value;
                    }
                    
                
                case 2032186013:
                    {
                        this._turnTimerTimeLeft = ((int) (value) );
                        return value;
                    }
                    
                
                case 1058404946:
                    {
                        this._bet = ((int) (value) );
                        return value;
                    }
                    
                
                // Hashes not listed above, such as reference-typed members or unknown names, go to
                // HxObject's own handling.
                default:
                    {
                        return base.__hx_setField_f(field, hash, value, handleProperties);
                    }
                    
            }
        }
        
        
        /// <summary>
        /// Object write hook. It converts int members with Runtime.toInt and string members with
        /// Runtime.toString, and casts list and dictionary members with a plain C# cast, which
        /// throws InvalidCastException for an object of another type and lets null through. It
        /// covers the fifteen properties that have setters plus all sixteen backing fields, and
        /// always returns the original value rather than the converted one.
        /// </summary>
        public override object __hx_setField(string field, int hash, object value, bool handleProperties)
        {
            // Property names and backing-field names each have their own case, so both spellings
            // of a member must be kept when renaming.
            switch (hash)
            {
                // Int properties accept any object that Runtime.toInt takes and store the result
                // through the setter.
                case 2089036149:
                    {
                        this.CurrentRound = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                // Reference-typed members are cast, not converted, so a value of the wrong type
                // fails here with an exception rather than later on use.
                case 1749779186:
                    {
                        this.LastPlayersAction = ((logic.Dictionary<string, string>) (value) );
                        return value;
                    }
                    
                
                case 1745529245:
                    {
                        this.PlayersCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 1349161292:
                    {
                        this.CardsCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 1568010839:
                    {
                        this.Elements = ((logic.Dictionary<string, logic.List<Element>>) (value) );
                        return value;
                    }
                    
                
                // Dynamic name NeedToStartTimeout, stored into _needToStartTimer through the
                // property.
                case 1056592784:
                    {
                        this.NeedToStartTimeout = ((logic.Dictionary<string, bool>) (value) );
                        return value;
                    }
                    
                
                case 1200672188:
                    {
                        this.TurnTimerTimeLeft = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 1417283716:
                    {
                        this.TurnTimeout = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 880749533:
                    {
                        this.Actions = ((logic.List<model.ActionDescription>) (value) );
                        return value;
                    }
                    
                
                case 1052290389:
                    {
                        this.TableSubzones = ((logic.List<model.Zone>) (value) );
                        return value;
                    }
                    
                
                case 465745063:
                    {
                        this.Zones = ((logic.List<model.Zone>) (value) );
                        return value;
                    }
                    
                
                case 1466315218:
                    {
                        this.Players = ((logic.List<model.Player>) (value) );
                        return value;
                    }
                    
                
                case 3304753:
                    {
                        this.Bet = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                // String members pass through Runtime.toString instead of a cast.
                case 216112774:
                    {
                        this.GameKind = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                
                case 693908538:
                    {
                        this.Trump = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                
                // From here on, each case writes a backing field directly, skipping the property
                // setter.
                case 383807540:
                    {
                        this._currentRound = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 433809363:
                    {
                        this._lastPlayersAction = ((logic.Dictionary<string, string>) (value) );
                        return value;
                    }
                    
                
                case 40300636:
                    {
                        this._playersCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 742611531:
                    {
                        this._cardsCount = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 1264201110:
                    {
                        this._elements = ((logic.Dictionary<string, logic.List<Element>>) (value) );
                        return value;
                    }
                    
                
                // The field spelling _needToStartTimer has its own hash, distinct from the
                // property's.
                case 440639795:
                    {
                        this._needToStartTimer = ((logic.Dictionary<string, bool>) (value) );
                        return value;
                    }
                    
                
                case 1448156837:
                    {
                        this._turnTimeout = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 2032186013:
                    {
                        this._turnTimerTimeLeft = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 551968126:
                    {
                        this._actions = ((logic.List<model.ActionDescription>) (value) );
                        return value;
                    }
                    
                
                case 890916278:
                    {
                        this._tableSubzones = ((logic.List<model.Zone>) (value) );
                        return value;
                    }
                    
                
                case 75271176:
                    {
                        this._zones = ((logic.List<model.Zone>) (value) );
                        return value;
                    }
                    
                
                case 1137533811:
                    {
                        this._players = ((logic.List<model.Player>) (value) );
                        return value;
                    }
                    
                
                case 1058404946:
                    {
                        this._bet = global::haxe.lang.Runtime.toInt(value);
                        return value;
                    }
                    
                
                case 2059786693:
                    {
                        this._gameKind = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                
                case 303434651:
                    {
                        this._trump = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                
                // The only write path for _gameId anywhere in this class after construction;
                // GameId itself has no case in this switch.
                case 1064347148:
                    {
                        this._gameId = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                
                // Unknown hashes, and the GameId property name, fall through to the base class.
                default:
                    {
                        return base.__hx_setField(field, hash, value, handleProperties);
                    }
                    
            }
        }
        
        
        /// <summary>
        /// Object read hook. Accessor-method names (set_X, get_X) return a new haxe.lang.Closure
        /// bound to this object, carrying the method name and the same hash that __hx_invokeField
        /// switches on. Property names return the property value, with ints boxed, and
        /// backing-field names return the field directly. For the id only get_GameId is offered.
        /// Unknown hashes are passed to the base class together with throwErrors, isCheck and
        /// handleProperties, which this class does not read itself.
        /// </summary>
        public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
        {
            switch (hash)
            {
                // Each read of an accessor name allocates a fresh Closure, so two reads of the
                // same name give two distinct objects.
                case 1466237810:
                    {
                        return new global::haxe.lang.Closure(this, "set_CurrentRound", 1466237810);
                    }
                    
                
                case 19076606:
                    {
                        return new global::haxe.lang.Closure(this, "get_CurrentRound", 19076606);
                    }
                    
                
                // Plain property names read through the getter, so an int comes back boxed as
                // object.
                case 2089036149:
                    {
                        return this.CurrentRound;
                    }
                    
                
                case 990008277:
                    {
                        return new global::haxe.lang.Closure(this, "set_LastPlayersAction", 990008277);
                    }
                    
                
                case 1727628745:
                    {
                        return new global::haxe.lang.Closure(this, "get_LastPlayersAction", 1727628745);
                    }
                    
                
                case 1749779186:
                    {
                        return this.LastPlayersAction;
                    }
                    
                
                case 1122730906:
                    {
                        return new global::haxe.lang.Closure(this, "set_PlayersCount", 1122730906);
                    }
                    
                
                case 1823053350:
                    {
                        return new global::haxe.lang.Closure(this, "get_PlayersCount", 1823053350);
                    }
                    
                
                case 1745529245:
                    {
                        return this.PlayersCount;
                    }
                    
                
                case 1719665161:
                    {
                        return new global::haxe.lang.Closure(this, "set_CardsCount", 1719665161);
                    }
                    
                
                case 1180703125:
                    {
                        return new global::haxe.lang.Closure(this, "get_CardsCount", 1180703125);
                    }
                    
                
                case 1349161292:
                    {
                        return this.CardsCount;
                    }
                    
                
                case 663275988:
                    {
                        return new global::haxe.lang.Closure(this, "set_Elements", 663275988);
                    }
                    
                
                case 311404128:
                    {
                        return new global::haxe.lang.Closure(this, "get_Elements", 311404128);
                    }
                    
                
                case 1568010839:
                    {
                        return this.Elements;
                    }
                    
                
                // Closures for NeedToStartTimeout use the property spelling; the field spelling is
                // served further down.
                case 1278888269:
                    {
                        return new global::haxe.lang.Closure(this, "set_NeedToStartTimeout", 1278888269);
                    }
                    
                
                case 412011737:
                    {
                        return new global::haxe.lang.Closure(this, "get_NeedToStartTimeout", 412011737);
                    }
                    
                
                case 1056592784:
                    {
                        return this.NeedToStartTimeout;
                    }
                    
                
                case 440901279:
                    {
                        return new global::haxe.lang.Closure(this, "set_TurnTimerTimeLeft", 440901279);
                    }
                    
                
                case 1178521747:
                    {
                        return new global::haxe.lang.Closure(this, "get_TurnTimerTimeLeft", 1178521747);
                    }
                    
                
                case 1200672188:
                    {
                        return this.TurnTimerTimeLeft;
                    }
                    
                
                case 287784231:
                    {
                        return new global::haxe.lang.Closure(this, "set_TurnTimeout", 287784231);
                    }
                    
                
                case 358334491:
                    {
                        return new global::haxe.lang.Closure(this, "get_TurnTimeout", 358334491);
                    }
                    
                
                case 1417283716:
                    {
                        return this.TurnTimeout;
                    }
                    
                
                case 1155961600:
                    {
                        return new global::haxe.lang.Closure(this, "set_Actions", 1155961600);
                    }
                    
                
                case 981044212:
                    {
                        return new global::haxe.lang.Closure(this, "get_Actions", 981044212);
                    }
                    
                
                case 880749533:
                    {
                        return this.Actions;
                    }
                    
                
                case 1754697912:
                    {
                        return new global::haxe.lang.Closure(this, "set_TableSubzones", 1754697912);
                    }
                    
                
                case 1160296620:
                    {
                        return new global::haxe.lang.Closure(this, "get_TableSubzones", 1160296620);
                    }
                    
                
                case 1052290389:
                    {
                        return this.TableSubzones;
                    }
                    
                
                case 1119681802:
                    {
                        return new global::haxe.lang.Closure(this, "set_Zones", 1119681802);
                    }
                    
                
                case 1600917758:
                    {
                        return new global::haxe.lang.Closure(this, "get_Zones", 1600917758);
                    }
                    
                
                case 465745063:
                    {
                        return this.Zones;
                    }
                    
                
                case 1741527285:
                    {
                        return new global::haxe.lang.Closure(this, "set_Players", 1741527285);
                    }
                    
                
                case 1566609897:
                    {
                        return new global::haxe.lang.Closure(this, "get_Players", 1566609897);
                    }
                    
                
                case 1466315218:
                    {
                        return this.Players;
                    }
                    
                
                case 430491348:
                    {
                        return new global::haxe.lang.Closure(this, "set_Bet", 430491348);
                    }
                    
                
                case 648492488:
                    {
                        return new global::haxe.lang.Closure(this, "get_Bet", 648492488);
                    }
                    
                
                case 3304753:
                    {
                        return this.Bet;
                    }
                    
                
                case 1458861571:
                    {
                        return new global::haxe.lang.Closure(this, "set_GameKind", 1458861571);
                    }
                    
                
                case 1106989711:
                    {
                        return new global::haxe.lang.Closure(this, "get_GameKind", 1106989711);
                    }
                    
                
                case 216112774:
                    {
                        return this.GameKind;
                    }
                    
                
                case 1347845277:
                    {
                        return new global::haxe.lang.Closure(this, "set_Trump", 1347845277);
                    }
                    
                
                case 1829081233:
                    {
                        return new global::haxe.lang.Closure(this, "get_Trump", 1829081233);
                    }
                    
                
                case 693908538:
                    {
                        return this.Trump;
                    }
                    
                
                // Only a getter closure exists for the id; there is no set_GameId case.
                case 1981118550:
                    {
                        return new global::haxe.lang.Closure(this, "get_GameId", 1981118550);
                    }
                    
                
                // GameId reads the id through its getter; it may be null after the EmptyObject
                // constructor.
                case 93194381:
                    {
                        return this.GameId;
                    }
                    
                
                // Backing-field names return the raw field and skip the getter.
                case 383807540:
                    {
                        return this._currentRound;
                    }
                    
                
                case 433809363:
                    {
                        return this._lastPlayersAction;
                    }
                    
                
                case 40300636:
                    {
                        return this._playersCount;
                    }
                    
                
                case 742611531:
                    {
                        return this._cardsCount;
                    }
                    
                
                case 1264201110:
                    {
                        return this._elements;
                    }
                    
                
                // Served under the field's own spelling, _needToStartTimer.
                case 440639795:
                    {
                        return this._needToStartTimer;
                    }
                    
                
                case 1448156837:
                    {
                        return this._turnTimeout;
                    }
                    
                
                case 2032186013:
                    {
                        return this._turnTimerTimeLeft;
                    }
                    
                
                case 551968126:
                    {
                        return this._actions;
                    }
                    
                
                case 890916278:
                    {
                        return this._tableSubzones;
                    }
                    
                
                case 75271176:
                    {
                        return this._zones;
                    }
                    
                
                case 1137533811:
                    {
                        return this._players;
                    }
                    
                
                case 1058404946:
                    {
                        return this._bet;
                    }
                    
                
                case 2059786693:
                    {
                        return this._gameKind;
                    }
                    
                
                case 303434651:
                    {
                        return this._trump;
                    }
                    
                
                case 1064347148:
                    {
                        return this._gameId;
                    }
                    
                
                // All other names go to the base class, which decides whether to throw or return a
                // default.
                default:
                    {
                        return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
                    }
                    
            }
        }
        
        
        /// <summary>
        /// Numeric read hook. It returns the six int members as doubles, by property or
        /// backing-field name, and every int converts to double exactly. Accessor-method names and
        /// all non-numeric members are left to the base class.
        /// </summary>
        public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
        {
            switch (hash)
            {
                // Property-name cases read through the getter before widening.
                case 2089036149:
                    {
                        return ((double) (this.CurrentRound) );
                    }
                    
                
                case 1745529245:
                    {
                        return ((double) (this.PlayersCount) );
                    }
                    
                
                case 1349161292:
                    {
                        return ((double) (this.CardsCount) );
                    }
                    
                
                case 1200672188:
                    {
                        return ((double) (this.TurnTimerTimeLeft) );
                    }
                    
                
                case 1417283716:
                    {
                        return ((double) (this.TurnTimeout) );
                    }
                    
                
                case 3304753:
                    {
                        return ((double) (this.Bet) );
                    }
                    
                
                // Backing-field cases widen the field directly.
                case 383807540:
                    {
                        return ((double) (this._currentRound) );
                    }
                    
                
                case 40300636:
                    {
                        return ((double) (this._playersCount) );
                    }
                    
                
                case 742611531:
                    {
                        return ((double) (this._cardsCount) );
                    }
                    
                
                case 1448156837:
                    {
                        return ((double) (this._turnTimeout) );
                    }
                    
                
                case 2032186013:
                    {
                        return ((double) (this._turnTimerTimeLeft) );
                    }
                    
                
                case 1058404946:
                    {
                        return ((double) (this._bet) );
                    }
                    
                
                // Strings, lists, dictionaries and unknown names go to the base class.
                default:
                    {
                        return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
                    }
                    
            }
        }
        
        
        /// <summary>
        /// Runs the accessors named by the closures from __hx_getField. A set_ hash takes its one
        /// argument from dynargs[0], converts or casts it as __hx_setField does, assigns through
        /// the property and returns the stored value. A get_ hash ignores dynargs and returns the
        /// property. Unlike the other write hooks, the int and string setters here return the
        /// converted value rather than the raw argument.
        /// </summary>
        public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
        {
            switch (hash)
            {
                case 1466237810:
                    {
                        // The argument is converted once into a local, so the same value is both
                        // stored and returned.
                        int @value = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.CurrentRound = @value;
                        return @value;
                    }
                    
                
                case 19076606:
                    {
                        return this.CurrentRound;
                    }
                    
                
                case 990008277:
                    {
                        // Reference-typed setters cast dynargs[0] and return the assignment
                        // expression, which yields the cast value; a wrong type throws
                        // InvalidCastException.
                        return this.LastPlayersAction = ((logic.Dictionary<string, string>) (dynargs[0]) );
                    }
                    
                
                case 1727628745:
                    {
                        return this.LastPlayersAction;
                    }
                    
                
                case 1122730906:
                    {
                        int @value1 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.PlayersCount = @value1;
                        return @value1;
                    }
                    
                
                case 1823053350:
                    {
                        return this.PlayersCount;
                    }
                    
                
                case 1719665161:
                    {
                        int @value2 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.CardsCount = @value2;
                        return @value2;
                    }
                    
                
                case 1180703125:
                    {
                        return this.CardsCount;
                    }
                    
                
                case 663275988:
                    {
                        return this.Elements = ((logic.Dictionary<string, logic.List<Element>>) (dynargs[0]) );
                    }
                    
                
                case 311404128:
                    {
                        return this.Elements;
                    }
                    
                
                case 1278888269:
                    {
                        return this.NeedToStartTimeout = ((logic.Dictionary<string, bool>) (dynargs[0]) );
                    }
                    
                
                case 412011737:
                    {
                        return this.NeedToStartTimeout;
                    }
                    
                
                case 440901279:
                    {
                        int @value3 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.TurnTimerTimeLeft = @value3;
                        return @value3;
                    }
                    
                
                case 1178521747:
                    {
                        return this.TurnTimerTimeLeft;
                    }
                    
                
                case 287784231:
                    {
                        int @value4 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.TurnTimeout = @value4;
                        return @value4;
                    }
                    
                
                case 358334491:
                    {
                        return this.TurnTimeout;
                    }
                    
                
                case 1155961600:
                    {
                        return this.Actions = ((logic.List<model.ActionDescription>) (dynargs[0]) );
                    }
                    
                
                case 981044212:
                    {
                        return this.Actions;
                    }
                    
                
                case 1754697912:
                    {
                        // Same effect as the inline form above: the cast value is stored and
                        // returned.
                        logic.List<model.Zone> @value5 = ((logic.List<model.Zone>) (dynargs[0]) );
                        this.TableSubzones = @value5;
                        return @value5;
                    }
                    
                
                case 1160296620:
                    {
                        return this.TableSubzones;
                    }
                    
                
                case 1119681802:
                    {
                        logic.List<model.Zone> @value6 = ((logic.List<model.Zone>) (dynargs[0]) );
                        this.Zones = @value6;
                        return @value6;
                    }
                    
                
                case 1600917758:
                    {
                        return this.Zones;
                    }
                    
                
                case 1741527285:
                    {
                        return this.Players = ((logic.List<model.Player>) (dynargs[0]) );
                    }
                    
                
                case 1566609897:
                    {
                        return this.Players;
                    }
                    
                
                case 430491348:
                    {
                        int @value7 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.Bet = @value7;
                        return @value7;
                    }
                    
                
                case 648492488:
                    {
                        return this.Bet;
                    }
                    
                
                case 1458861571:
                    {
                        // String arguments go through Runtime.toString, and the result is both
                        // stored and returned.
                        string @value8 = global::haxe.lang.Runtime.toString(dynargs[0]);
                        this.GameKind = @value8;
                        return @value8;
                    }
                    
                
                case 1106989711:
                    {
                        return this.GameKind;
                    }
                    
                
                case 1347845277:
                    {
                        string @value9 = global::haxe.lang.Runtime.toString(dynargs[0]);
                        this.Trump = @value9;
                        return @value9;
                    }
                    
                
                case 1829081233:
                    {
                        return this.Trump;
                    }
                    
                
                // Getter only; there is no set case for GameId in this switch.
                case 1981118550:
                    {
                        return this.GameId;
                    }
                    
                
                // Any hash not handled here, including names of plain properties, goes to the base
                // class.
                default:
                    {
                        return base.__hx_invokeField(field, hash, dynargs);
                    }
                    
            }
        }
        
        
        /// <summary>
        /// Appends every member name the dynamic hooks expose to baseArr, then lets the base class
        /// add its own. The sixteen property names come first, then the sixteen backing-field
        /// names, so 32 names come from this class. Accessor-method names such as set_Bet are not
        /// listed, even though __hx_getField answers them.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr)
        {
            baseArr.push("CurrentRound");
            baseArr.push("LastPlayersAction");
            baseArr.push("PlayersCount");
            baseArr.push("CardsCount");
            baseArr.push("Elements");
            baseArr.push("NeedToStartTimeout");
            baseArr.push("TurnTimerTimeLeft");
            baseArr.push("TurnTimeout");
            baseArr.push("Actions");
            baseArr.push("TableSubzones");
            baseArr.push("Zones");
            baseArr.push("Players");
            baseArr.push("Bet");
            baseArr.push("GameKind");
            baseArr.push("Trump");
            baseArr.push("GameId");
            // Backing-field names use their own spelling, so _needToStartTimer appears here while
            // the property is NeedToStartTimeout.
            baseArr.push("_currentRound");
            baseArr.push("_lastPlayersAction");
            baseArr.push("_playersCount");
            baseArr.push("_cardsCount");
            baseArr.push("_elements");
            baseArr.push("_needToStartTimer");
            baseArr.push("_turnTimeout");
            baseArr.push("_turnTimerTimeLeft");
            baseArr.push("_actions");
            baseArr.push("_tableSubzones");
            baseArr.push("_zones");
            baseArr.push("_players");
            baseArr.push("_bet");
            baseArr.push("_gameKind");
            baseArr.push("_trump");
            baseArr.push("_gameId");
            // The base class's names are appended last, after this class's entries.
            base.__hx_getFields(baseArr);
        }
    }
}
