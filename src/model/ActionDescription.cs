/*
 * Records one game action as an action type, an element, a source zone, a target zone, a player id
 * and a round, and builds a text id from every one of these except the round. Callers normally
 * create instances through InstanceWithElement or InstanceWithoutElement. Both factories call the
 * parameterless constructor and then assign through the public properties. Every public property
 * forwards to a private _get_/_set_ method over a protected backing field. The __hx_ overrides let
 * the Haxe runtime read, write and invoke the same members by name hash, reaching either the
 * property or the backing field, and they pass any other hash to HxObject.
 */
namespace model {
    public sealed class ActionDescription : haxe.lang.HxObject {
        /// <summary>
        /// Kind of action. When it is non-null it forms the start of ActionId; otherwise the id
        /// begins with the next non-null part.
        /// </summary>
        protected string _actionType;
        
        /// <summary>
        /// Element the action concerns. _get_ActionId reads its IsEmpty with no null test, so it
        /// must be set before ActionId is read. Both factories set it, but both constructors leave
        /// it null.
        /// </summary>
        protected Element _elementToMove;
        
        /// <summary>
        /// Source zone name. It is added to ActionId as "|From:" only when non-null, so actions
        /// from InstanceWithoutElement have no From part.
        /// </summary>
        protected string _zoneFrom;
        
        /// <summary>
        /// Target zone name. It is added as "|To:" under the same null rule as the source zone.
        /// </summary>
        protected string _zoneTo;
        
        /// <summary>
        /// Id of the acting player. When non-null it is the last part of ActionId.
        /// </summary>
        protected string _playerId;
        
        /// <summary>
        /// Round number of the action. Unlike the other fields it never enters ActionId, so the
        /// same move in round 2 and in round 3 yields one id.
        /// </summary>
        protected int _round;
        
        /// <summary>
        /// Skips the static ctor hook. Every field keeps its default: null strings, a null element
        /// and round 0.
        /// </summary>
        public ActionDescription(haxe.lang.EmptyObject empty) {
        }
        
        /// <summary>
        /// Runs the static ctor hook, whose body is empty. The result is the same all-default
        /// object until setters or an object initializer fill it.
        /// </summary>
        public ActionDescription() {
            global::model.ActionDescription.__hx_ctor_model_ActionDescription(this);
        }
        
        public static void __hx_ctor_model_ActionDescription(global::model.ActionDescription __hx_this) {
        }
        
        /// <summary>
        /// Sets all six fields through the properties right after construction. The given Element
        /// reference is stored as is, so later edits to that element's dictionary change this
        /// action's ActionId. A null element makes any later read of ActionId throw a
        /// NullReferenceException.
        /// </summary>
        public static global::model.ActionDescription InstanceWithElement(string actionType, global::model.Element elementToMove, string zoneFrom, string zoneTo, string playerId, int round) {
            return new global::model.ActionDescription() {ActionType = actionType, ElementToMove = elementToMove, ZoneFrom = zoneFrom, ZoneTo = zoneTo, PlayerId = playerId, Round = round};
        }
        
        /// <summary>
        /// Leaves both zones null and fills ElementToMove with a new Element over a new
        /// logic.Dictionary, so _get_ActionId has a non-null element to test. Example: ("Pass",
        /// "p1", 4) gives the ActionId "Pass|Player:p1", as long as that new dictionary reports a
        /// Count of 0.
        /// </summary>
        public static global::model.ActionDescription InstanceWithoutElement(string actionType, string playerId, int round) {
            return new global::model.ActionDescription() {ActionType = actionType, PlayerId = playerId, ElementToMove = new global::model.Element(new global::logic.Dictionary<string, string>()), Round = round};
        }


        /// <summary>
        /// This property and the ones below forward to a private _get_/_set_ pair with no checks.
        /// The setters accept any value, including null strings and negative rounds.
        /// </summary>
        public int Round {
            get {
                return this._get_Round();
            }
            set {
                this._set_Round(value);
            }
        }
        
        
        public string PlayerId {
            get {
                return this._get_PlayerId();
            }
            set {
                this._set_PlayerId(value);
            }
        }
        
        
        public string ZoneTo {
            get {
                return this._get_ZoneTo();
            }
            set {
                this._set_ZoneTo(value);
            }
        }
        
        
        public string ZoneFrom {
            get {
                return this._get_ZoneFrom();
            }
            set {
                this._set_ZoneFrom(value);
            }
        }
        
        
        /// <summary>
        /// The getter returns the stored reference, not a copy. A caller that changes its
        /// Parameters therefore changes this action and its ActionId.
        /// </summary>
        public global::model.Element ElementToMove {
            get {
                return this._get_ElementToMove();
            }
            set {
                this._set_ElementToMove(value);
            }
        }
        
        
        public string ActionType {
            get {
                return this._get_ActionType();
            }
            set {
                this._set_ActionType(value);
            }
        }
        
        
        /// <summary>
        /// Has no setter and no backing field. The value is rebuilt from the current fields on
        /// every read, so it follows any later property change.
        /// </summary>
        public string ActionId {
            get {
                return this._get_ActionId();
            }
        }
        
        
        /// <summary>
        /// Appends labelled parts in a fixed order: type, element, from, to, player. It skips null
        /// strings and an empty element. Example: type "Move", element {card: 7}, from "Hand", to
        /// "Table" and player "p1" give "Move|Element:card : 7; |From:Hand|To:Table|Player:p1".
        /// With a null type, the result starts with "|Element:" or with whichever labelled part
        /// comes first.
        /// </summary>
        private string _get_ActionId() {
            string res = string.Empty;
            // Comparing with default(string) is a null test and nothing more.
            if (!(string.Equals(this._actionType, default(string)))) {
                // The type is the first part, so it sets the result instead of adding a separator.
                res = global::haxe.lang.Runtime.concat(string.Empty, this._actionType);
            }
            
            // Element.IsEmpty is true for a null dictionary and for one with Count 0. A null
            // _elementToMove throws here.
            if (!(this._elementToMove.IsEmpty)) {
                // Element.ToString ends each pair with "; ", so any "|From:" part follows directly
                // after that separator.
                res = global::haxe.lang.Runtime.concat(res, global::haxe.lang.Runtime.concat("|Element:", this._elementToMove.ToString()));
            }
            
            if (!(string.Equals(this._zoneFrom, default(string)))) {
                res = global::haxe.lang.Runtime.concat(res, global::haxe.lang.Runtime.concat("|From:", this._zoneFrom));
            }
            
            if (!(string.Equals(this._zoneTo, default(string)))) {
                res = global::haxe.lang.Runtime.concat(res, global::haxe.lang.Runtime.concat("|To:", this._zoneTo));
            }
            
            if (!(string.Equals(this._playerId, default(string)))) {
                res = global::haxe.lang.Runtime.concat(res, global::haxe.lang.Runtime.concat("|Player:", this._playerId));
            }
            
            return res;
        }
        
        
        private string _get_ActionType() {
            return this._actionType;
        }
        
        
        /// <summary>
        /// Each private setter returns the value it stored. The public property setters discard
        /// that value.
        /// </summary>
        private string _set_ActionType(string value) {
            return this._actionType = value;
        }
        
        
        private global::model.Element _get_ElementToMove() {
            return this._elementToMove;
        }
        
        
        private global::model.Element _set_ElementToMove(global::model.Element value) {
            return this._elementToMove = value;
        }
        
        
        private string _get_ZoneFrom() {
            return this._zoneFrom;
        }
        
        
        private string _set_ZoneFrom(string value) {
            return this._zoneFrom = value;
        }
        
        
        private string _get_ZoneTo() {
            return this._zoneTo;
        }
        
        
        private string _set_ZoneTo(string value) {
            return this._zoneTo = value;
        }
        
        
        private string _get_PlayerId() {
            return this._playerId;
        }
        
        
        private string _set_PlayerId(string value) {
            return this._playerId = value;
        }
        
        
        private int _get_Round() {
            return this._round;
        }
        
        
        private int _set_Round(int value) {
            return this._round = value;
        }
        
        
        /// <summary>
        /// Receives numeric writes from the runtime as a double; Round and _round are the only
        /// numeric members here. The (int) cast truncates toward zero, so 3.9 stores 3 and -2.5
        /// stores -2.
        /// </summary>
        public override double __hx_setField_f(string field, int hash, double value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    // This case goes through the Round setter, while the next case writes _round
                    // directly. The setter adds no logic, so both cases end in the same field.
                    case 9660462:
                    {
                        this.Round = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 1766670223:
                    {
                        this._round = ((int) (value) );
                        return value;
                    }
                    
                    
                    // Any other hash, including those of the string and element members, goes to
                    // HxObject's handler.
                    default:
                    {
                        return base.__hx_setField_f(field, hash, value, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Handles writes of any type. Round values are converted with Runtime.toInt and strings
        /// with Runtime.toString before they are stored. The method returns the original value
        /// object, not the converted one.
        /// </summary>
        public override object __hx_setField(string field, int hash, object value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 9660462:
                    {
                        this.Round = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 570769852:
                    {
                        this.PlayerId = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 781927143:
                    {
                        this.ZoneTo = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 1960883670:
                    {
                        this.ZoneFrom = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 409826792:
                    {
                        // The direct cast throws an InvalidCastException when value is a non-null
                        // object of another type. A null value is stored as null.
                        this.ElementToMove = ((global::model.Element) (value) );
                        return value;
                    }
                    
                    
                    case 1325429168:
                    {
                        this.ActionType = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    // The cases from here write the backing fields directly and bypass the
                    // property setters. With the current setters the effect is the same.
                    case 1766670223:
                    {
                        this._round = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 266960123:
                    {
                        this._playerId = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 1753079910:
                    {
                        this._zoneTo = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 1657073941:
                    {
                        this._zoneFrom = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 248452681:
                    {
                        this._elementToMove = ((global::model.Element) (value) );
                        return value;
                    }
                    
                    
                    case 718879407:
                    {
                        this._actionType = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    // Unknown hashes go to the base handler, and so does ActionId, which has no
                    // setter.
                    default:
                    {
                        return base.__hx_setField(field, hash, value, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Returns one of three things for each hash: a new Closure naming a get_ or set_ accessor,
        /// the current property value, or the raw backing field. Each call builds a new Closure
        /// object, so two reads of the same accessor name give different instances.
        /// </summary>
        public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 663597201:
                    {
                        // Closure names use the get_/set_ form. __hx_invokeField maps the same
                        // hash back to the property.
                        return new global::haxe.lang.Closure(this, "set_Round", 663597201);
                    }
                    
                    
                    case 1144833157:
                    {
                        return new global::haxe.lang.Closure(this, "get_Round", 1144833157);
                    }
                    
                    
                    case 9660462:
                    {
                        return this.Round;
                    }
                    
                    
                    case 1813518649:
                    {
                        return new global::haxe.lang.Closure(this, "set_PlayerId", 1813518649);
                    }
                    
                    
                    case 1461646789:
                    {
                        return new global::haxe.lang.Closure(this, "get_PlayerId", 1461646789);
                    }
                    
                    
                    case 570769852:
                    {
                        return this.PlayerId;
                    }
                    
                    
                    case 580931876:
                    {
                        return new global::haxe.lang.Closure(this, "set_ZoneTo", 580931876);
                    }
                    
                    
                    case 522367664:
                    {
                        return new global::haxe.lang.Closure(this, "get_ZoneTo", 522367664);
                    }
                    
                    
                    case 781927143:
                    {
                        return this.ZoneTo;
                    }
                    
                    
                    case 1056148819:
                    {
                        return new global::haxe.lang.Closure(this, "set_ZoneFrom", 1056148819);
                    }
                    
                    
                    case 704276959:
                    {
                        return new global::haxe.lang.Closure(this, "get_ZoneFrom", 704276959);
                    }
                    
                    
                    case 1960883670:
                    {
                        return this.ZoneFrom;
                    }
                    
                    
                    case 1112234315:
                    {
                        return new global::haxe.lang.Closure(this, "set_ElementToMove", 1112234315);
                    }
                    
                    
                    case 517833023:
                    {
                        return new global::haxe.lang.Closure(this, "get_ElementToMove", 517833023);
                    }
                    
                    
                    case 409826792:
                    {
                        return this.ElementToMove;
                    }
                    
                    
                    case 1695933037:
                    {
                        return new global::haxe.lang.Closure(this, "set_ActionType", 1695933037);
                    }
                    
                    
                    case 1156971001:
                    {
                        return new global::haxe.lang.Closure(this, "get_ActionType", 1156971001);
                    }
                    
                    
                    case 1325429168:
                    {
                        return this.ActionType;
                    }
                    
                    
                    // ActionId has only a get_ closure, matching its missing setter.
                    case 1877001562:
                    {
                        return new global::haxe.lang.Closure(this, "get_ActionId", 1877001562);
                    }
                    
                    
                    case 986124625:
                    {
                        // Builds the id at the time of this read. It throws, as _get_ActionId
                        // does, when the element is null.
                        return this.ActionId;
                    }
                    
                    
                    // The raw-field cases return the same values as the property cases, because
                    // the getters only return the field.
                    case 1766670223:
                    {
                        return this._round;
                    }
                    
                    
                    case 266960123:
                    {
                        return this._playerId;
                    }
                    
                    
                    case 1753079910:
                    {
                        return this._zoneTo;
                    }
                    
                    
                    case 1657073941:
                    {
                        return this._zoneFrom;
                    }
                    
                    
                    case 248452681:
                    {
                        return this._elementToMove;
                    }
                    
                    
                    case 718879407:
                    {
                        return this._actionType;
                    }
                    
                    
                    default:
                    {
                        // Other hashes go to HxObject, with throwErrors and isCheck passed through
                        // unchanged.
                        return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Numeric read path. Round is widened to a double with no loss, so 7 becomes 7.0.
        /// </summary>
        public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 9660462:
                    {
                        return ((double) (this.Round) );
                    }
                    
                    
                    case 1766670223:
                    {
                        return ((double) (this._round) );
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Runs an accessor chosen by hash. The setter cases read dynargs[0] and need at least one
        /// argument. The getter cases ignore dynargs.
        /// </summary>
        public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs) {
            unchecked {
                switch (hash) {
                    case 663597201:
                    {
                        // Returns the converted int boxed as an object, not the original argument.
                        return this.Round = global::haxe.lang.Runtime.toInt(dynargs[0]);
                    }
                    
                    
                    case 1144833157:
                    {
                        return this.Round;
                    }
                    
                    
                    case 1813518649:
                    {
                        // Converts first, then assigns and returns the converted string, so the
                        // caller and the field see the same value.
                        string playerId = global::haxe.lang.Runtime.toString(dynargs[0]);
                        this.PlayerId = playerId;
                        return playerId;
                    }
                    
                    
                    case 1461646789:
                    {
                        return this.PlayerId;
                    }
                    
                    
                    case 580931876:
                    {
                        string value = global::haxe.lang.Runtime.toString(dynargs[0]);
                        this.ZoneTo = value;
                        return value;
                    }
                    
                    
                    case 522367664:
                    {
                        return this.ZoneTo;
                    }
                    
                    
                    case 1056148819:
                    {
                        string value1 = global::haxe.lang.Runtime.toString(dynargs[0]);
                        this.ZoneFrom = value1;
                        return value1;
                    }
                    
                    
                    case 704276959:
                    {
                        return this.ZoneFrom;
                    }
                    
                    
                    case 1112234315:
                    {
                        // Follows the same cast rule as __hx_setField: a wrong type throws and
                        // null is stored.
                        return this.ElementToMove = ((global::model.Element) (dynargs[0]) );
                    }
                    
                    
                    case 517833023:
                    {
                        return this.ElementToMove;
                    }
                    
                    
                    case 1695933037:
                    {
                        string value2 = global::haxe.lang.Runtime.toString(dynargs[0]);
                        this.ActionType = value2;
                        return value2;
                    }
                    
                    
                    case 1156971001:
                    {
                        return this.ActionType;
                    }
                    
                    
                    // ActionId has only a getter case. A set_ActionId name has no case here and
                    // falls to the base.
                    case 1877001562:
                    {
                        return this.ActionId;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_invokeField(field, hash, dynargs);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Adds this class's names before the base class appends its own. The list starts with the
        /// seven property names and then the six backing field names.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            baseArr.push("Round");
            baseArr.push("PlayerId");
            baseArr.push("ZoneTo");
            baseArr.push("ZoneFrom");
            baseArr.push("ElementToMove");
            baseArr.push("ActionType");
            baseArr.push("ActionId");
            baseArr.push("_round");
            baseArr.push("_playerId");
            baseArr.push("_zoneTo");
            baseArr.push("_zoneFrom");
            baseArr.push("_elementToMove");
            baseArr.push("_actionType");
            base.__hx_getFields(baseArr);
        }
    }
}
