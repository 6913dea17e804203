/*
 * Holds the final result of one player: finishing position, name, id, avatar map, prize text and
 * six ladder values. The constructor sets the identity data and fixed ladder starting values. The
 * prize stays null, and each ladder value keeps its starting value, until a setter changes it.
 * Name, Id and Avatars have public getters only, while the other members have public setters. The
 * __hx_ overrides expose every property and backing field to the Haxe runtime by name hash, and
 * the backing-field hashes write the fields directly. That direct path is the only way to change
 * Name, Id or Avatars after construction.
 */
namespace model {
    public sealed class FinishedPlayerInfo : haxe.lang.HxObject {
        /// <summary>
        /// Finishing place as given by the caller. There is no range check, so 0 or negative values
        /// are stored as they are.
        /// </summary>
        protected int _position;
        
        /// <summary>
        /// Display name. After construction it can change only through the runtime's field setter.
        /// </summary>
        protected string _name;
        
        /// <summary>
        /// Player id. Like the name, its only write path after construction is __hx_setField.
        /// </summary>
        protected string _id;
        
        /// <summary>
        /// Prize text. The main constructor does not set it, so it reads null until Prize is
        /// assigned.
        /// </summary>
        protected string _prize;
        
        /// <summary>
        /// Avatar map, held by the same reference the constructor received.
        /// </summary>
        protected logic.Dictionary<string, string> _avatars;
        
        /// <summary>
        /// Starts false. Only the property and dynamic setters change it, and nothing here ties it
        /// to the process flag.
        /// </summary>
        protected bool _ladderSuccess;
        
        protected bool _ladderProcess;
        
        /// <summary>
        /// Score starts at 0. Nothing in this class derives it from, or keeps it in step with, the
        /// delta or the ranks.
        /// </summary>
        protected int _ladderScore;
        
        protected int _ladderDelta;
        
        /// <summary>
        /// Both ranks start at 1 rather than 0, so before any update LadderRank minus
        /// LadderPrevRank is 0.
        /// </summary>
        protected int _ladderRank;
        
        protected int _ladderPrevRank;
        
        /// <summary>
        /// Skips the ctor hook, so all fields keep their C# defaults. Both ranks are 0 and Name,
        /// Id, Avatars and Prize are null, unlike the other constructor, which starts the ranks at
        /// 1.
        /// </summary>
        public FinishedPlayerInfo(haxe.lang.EmptyObject empty) {
        }
        
        /// <summary>
        /// Passes its arguments to the static hook. The avatars dictionary is stored without
        /// copying, so later changes by the caller show in Avatars.
        /// </summary>
        public FinishedPlayerInfo(int position, string name, string id, logic.Dictionary<string, string> avatars) {
            global::model.FinishedPlayerInfo.__hx_ctor_model_FinishedPlayerInfo(this, position, name, id, avatars);
        }
        
        /// <summary>
        /// Assigns the four arguments and then the ladder starting values. Example: (2, "Guest",
        /// "u5", map) gives Position 2, LadderScore 0, LadderDelta 0, LadderRank 1, LadderPrevRank
        /// 1, both flags false and a null Prize.
        /// </summary>
        public static void __hx_ctor_model_FinishedPlayerInfo(global::model.FinishedPlayerInfo __hx_this, int position, string name, string id, logic.Dictionary<string, string> avatars) {
            __hx_this._position = position;
            __hx_this._name = name;
            __hx_this._id = id;
            __hx_this._avatars = avatars;
            __hx_this._ladderSuccess = false;
            __hx_this._ladderProcess = false;
            __hx_this._ladderScore = 0;
            __hx_this._ladderDelta = 0;
            __hx_this._ladderRank = 1;
            __hx_this._ladderPrevRank = 1;
        }


        /// <summary>
        /// This property and the ones below forward to a private _get_/_set_ pair that only reads
        /// or writes its field, with no validation and no notification.
        /// </summary>
        public int LadderPrevRank {
            get {
                return this._get_LadderPrevRank();
            }
            set {
                this._set_LadderPrevRank(value);
            }
        }
        
        
        /// <summary>
        /// Setting a new rank does not copy the old one into LadderPrevRank. Callers that want both
        /// updated must set both.
        /// </summary>
        public int LadderRank {
            get {
                return this._get_LadderRank();
            }
            set {
                this._set_LadderRank(value);
            }
        }
        
        
        /// <summary>
        /// Nothing keeps the delta in step with LadderScore. Setting the score to 120 leaves the
        /// delta at its earlier value until it is set too.
        /// </summary>
        public int LadderDelta {
            get {
                return this._get_LadderDelta();
            }
            set {
                this._set_LadderDelta(value);
            }
        }
        
        
        public int LadderScore {
            get {
                return this._get_LadderScore();
            }
            set {
                this._set_LadderScore(value);
            }
        }
        
        
        /// <summary>
        /// Plain flag. Setting it does not change LadderSuccess.
        /// </summary>
        public bool LadderProcess {
            get {
                return this._get_LadderProcess();
            }
            set {
                this._set_LadderProcess(value);
            }
        }
        
        
        public bool LadderSuccess {
            get {
                return this._get_LadderSuccess();
            }
            set {
                this._set_LadderSuccess(value);
            }
        }
        
        
        /// <summary>
        /// Getter only. It returns the stored dictionary, so edits through it change this record.
        /// </summary>
        public logic.Dictionary<string, string> Avatars {
            get {
                return this._get_Avatars();
            }
        }
        
        
        /// <summary>
        /// Readable and writable. It stays null until set, and any string, including null, is
        /// accepted.
        /// </summary>
        public string Prize {
            get {
                return this._get_Prize();
            }
            set {
                this._set_Prize(value);
            }
        }
        
        
        /// <summary>
        /// Getter only, like Name. The dynamic backing-field setter is the only way to change it
        /// later.
        /// </summary>
        public string Id {
            get {
                return this._get_Id();
            }
        }
        
        
        public string Name {
            get {
                return this._get_Name();
            }
        }
        
        
        /// <summary>
        /// Readable and writable, unlike Name and Id, so a position can be corrected after
        /// construction.
        /// </summary>
        public int Position {
            get {
                return this._get_Position();
            }
            set {
                this._set_Position(value);
            }
        }
        
        
        private int _get_Position() {
            return this._position;
        }
        
        
        /// <summary>
        /// Each private setter returns the stored value. The public property setters ignore it.
        /// </summary>
        private int _set_Position(int value) {
            return this._position = value;
        }
        
        
        private string _get_Name() {
            return this._name;
        }
        
        
        private string _get_Id() {
            return this._id;
        }
        
        
        private string _get_Prize() {
            return this._prize;
        }
        
        
        private string _set_Prize(string value) {
            return this._prize = value;
        }
        
        
        private logic.Dictionary<string, string> _get_Avatars() {
            return this._avatars;
        }
        
        
        private bool _get_LadderSuccess() {
            return this._ladderSuccess;
        }
        
        
        private bool _set_LadderSuccess(bool value) {
            return this._ladderSuccess = value;
        }
        
        
        private bool _get_LadderProcess() {
            return this._ladderProcess;
        }
        
        
        private bool _set_LadderProcess(bool value) {
            return this._ladderProcess = value;
        }
        
        
        private int _get_LadderScore() {
            return this._ladderScore;
        }
        
        
        private int _set_LadderScore(int value) {
            return this._ladderScore = value;
        }
        
        
        private int _get_LadderDelta() {
            return this._ladderDelta;
        }
        
        
        private int _set_LadderDelta(int value) {
            return this._ladderDelta = value;
        }
        
        
        private int _get_LadderRank() {
            return this._ladderRank;
        }
        
        
        private int _set_LadderRank(int value) {
            return this._ladderRank = value;
        }
        
        
        private int _get_LadderPrevRank() {
            return this._ladderPrevRank;
        }
        
        
        private int _set_LadderPrevRank(int value) {
            return this._ladderPrevRank = value;
        }
        
        
        /// <summary>
        /// Numeric write path. It covers the five int properties and their five fields; flags,
        /// strings and Avatars fall to the base. The (int) cast truncates toward zero, so 2.9
        /// stores 2 and -1.5 stores -1.
        /// </summary>
        public override double __hx_setField_f(string field, int hash, double value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    // The property cases come first and the field cases follow. The setters add no
                    // logic, so both kinds of case store the same value.
                    case 2048064865:
                    {
                        this.LadderPrevRank = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 1440900046:
                    {
                        this.LadderRank = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 1128017814:
                    {
                        this.LadderDelta = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 1693367024:
                    {
                        this.LadderScore = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 615275721:
                    {
                        this.Position = ((int) (value) );
                        return value;
                    }
                    
                    
                    // The cases from here assign the backing fields directly, without going
                    // through the properties.
                    case 421376480:
                    {
                        this._ladderPrevRank = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 834350285:
                    {
                        this._ladderRank = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 1158890935:
                    {
                        this._ladderDelta = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 1724240145:
                    {
                        this._ladderScore = ((int) (value) );
                        return value;
                    }
                    
                    
                    case 311465992:
                    {
                        this._position = ((int) (value) );
                        return value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField_f(field, hash, value, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Converts ints with Runtime.toInt, flags with Runtime.toBool and strings with
        /// Runtime.toString, and casts the avatar map. It returns the original value object rather
        /// than the converted one.
        /// </summary>
        public override object __hx_setField(string field, int hash, object value, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 2048064865:
                    {
                        this.LadderPrevRank = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 1440900046:
                    {
                        this.LadderRank = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 1128017814:
                    {
                        this.LadderDelta = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 1693367024:
                    {
                        this.LadderScore = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    // The flags go through Runtime.toBool before being stored, so the field always
                    // holds a bool.
                    case 49778061:
                    {
                        this.LadderProcess = ((bool) (global::haxe.lang.Runtime.toBool(value)) );
                        return value;
                    }
                    
                    
                    case 1241190625:
                    {
                        this.LadderSuccess = ((bool) (global::haxe.lang.Runtime.toBool(value)) );
                        return value;
                    }
                    
                    
                    case 1538839154:
                    {
                        this.Prize = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 615275721:
                    {
                        this.Position = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 421376480:
                    {
                        this._ladderPrevRank = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 834350285:
                    {
                        this._ladderRank = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 1158890935:
                    {
                        this._ladderDelta = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 1724240145:
                    {
                        this._ladderScore = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    case 2035887598:
                    {
                        this._ladderProcess = ((bool) (global::haxe.lang.Runtime.toBool(value)) );
                        return value;
                    }
                    
                    
                    case 1079816514:
                    {
                        this._ladderSuccess = ((bool) (global::haxe.lang.Runtime.toBool(value)) );
                        return value;
                    }
                    
                    
                    // The only way to replace Avatars after construction. The cast throws for an
                    // object of another type; null is stored.
                    case 1347153851:
                    {
                        this._avatars = ((logic.Dictionary<string, string>) (value) );
                        return value;
                    }
                    
                    
                    case 1148365267:
                    {
                        this._prize = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    // Id has no property setter, so only this backing-field case can change it.
                    case 4747770:
                    {
                        this._id = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    // The same holds for Name: this field case is its only write path.
                    case 2081459754:
                    {
                        this._name = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }
                    
                    
                    case 311465992:
                    {
                        this._position = ((int) (global::haxe.lang.Runtime.toInt(value)) );
                        return value;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_setField(field, hash, value, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Returns a new get_ or set_ Closure, a property value or a raw field, depending on the
        /// hash. Avatars, Id and Name have get_ closures only, matching their missing setters.
        /// </summary>
        public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 1918636190:
                    {
                        return new global::haxe.lang.Closure(this, "set_LadderPrevRank", 1918636190);
                    }
                    
                    
                    case 363650602:
                    {
                        return new global::haxe.lang.Closure(this, "get_LadderPrevRank", 363650602);
                    }
                    
                    
                    case 2048064865:
                    {
                        return this.LadderPrevRank;
                    }
                    
                    
                    case 1811403915:
                    {
                        return new global::haxe.lang.Closure(this, "set_LadderRank", 1811403915);
                    }
                    
                    
                    case 1272441879:
                    {
                        return new global::haxe.lang.Closure(this, "get_LadderRank", 1272441879);
                    }
                    
                    
                    case 1440900046:
                    {
                        return this.LadderRank;
                    }
                    
                    
                    case 2146001977:
                    {
                        return new global::haxe.lang.Closure(this, "set_LadderDelta", 2146001977);
                    }
                    
                    
                    case 69068589:
                    {
                        return new global::haxe.lang.Closure(this, "get_LadderDelta", 69068589);
                    }
                    
                    
                    case 1128017814:
                    {
                        return this.LadderDelta;
                    }
                    
                    
                    case 563867539:
                    {
                        return new global::haxe.lang.Closure(this, "set_LadderScore", 563867539);
                    }
                    
                    
                    case 634417799:
                    {
                        return new global::haxe.lang.Closure(this, "get_LadderScore", 634417799);
                    }
                    
                    
                    case 1693367024:
                    {
                        return this.LadderScore;
                    }
                    
                    
                    case 752185584:
                    {
                        return new global::haxe.lang.Closure(this, "set_LadderProcess", 752185584);
                    }
                    
                    
                    case 157784292:
                    {
                        return new global::haxe.lang.Closure(this, "get_LadderProcess", 157784292);
                    }
                    
                    
                    case 49778061:
                    {
                        return this.LadderProcess;
                    }
                    
                    
                    case 1943598148:
                    {
                        return new global::haxe.lang.Closure(this, "set_LadderSuccess", 1943598148);
                    }
                    
                    
                    case 1349196856:
                    {
                        return new global::haxe.lang.Closure(this, "get_LadderSuccess", 1349196856);
                    }
                    
                    
                    case 1241190625:
                    {
                        return this.LadderSuccess;
                    }
                    
                    
                    // No set_Avatars closure exists; that name falls to the base.
                    case 1776229937:
                    {
                        return new global::haxe.lang.Closure(this, "get_Avatars", 1776229937);
                    }
                    
                    
                    case 1675935258:
                    {
                        return this.Avatars;
                    }
                    
                    
                    case 45292245:
                    {
                        return new global::haxe.lang.Closure(this, "set_Prize", 45292245);
                    }
                    
                    
                    case 526528201:
                    {
                        return new global::haxe.lang.Closure(this, "get_Prize", 526528201);
                    }
                    
                    
                    case 1538839154:
                    {
                        return this.Prize;
                    }
                    
                    
                    case 590337860:
                    {
                        return new global::haxe.lang.Closure(this, "get_Id", 590337860);
                    }
                    
                    
                    case 16379:
                    {
                        return this.Id;
                    }
                    
                    
                    case 865294836:
                    {
                        return new global::haxe.lang.Closure(this, "get_Name", 865294836);
                    }
                    
                    
                    case 869834347:
                    {
                        return this.Name;
                    }
                    
                    
                    case 1858024518:
                    {
                        return new global::haxe.lang.Closure(this, "set_Position", 1858024518);
                    }
                    
                    
                    case 1506152658:
                    {
                        return new global::haxe.lang.Closure(this, "get_Position", 1506152658);
                    }
                    
                    
                    case 615275721:
                    {
                        return this.Position;
                    }
                    
                    
                    // Raw-field cases. They return the same values as the matching property cases,
                    // because the getters only return the field.
                    case 421376480:
                    {
                        return this._ladderPrevRank;
                    }
                    
                    
                    case 834350285:
                    {
                        return this._ladderRank;
                    }
                    
                    
                    case 1158890935:
                    {
                        return this._ladderDelta;
                    }
                    
                    
                    case 1724240145:
                    {
                        return this._ladderScore;
                    }
                    
                    
                    case 2035887598:
                    {
                        return this._ladderProcess;
                    }
                    
                    
                    case 1079816514:
                    {
                        return this._ladderSuccess;
                    }
                    
                    
                    case 1347153851:
                    {
                        return this._avatars;
                    }
                    
                    
                    case 1148365267:
                    {
                        return this._prize;
                    }
                    
                    
                    case 4747770:
                    {
                        return this._id;
                    }
                    
                    
                    case 2081459754:
                    {
                        return this._name;
                    }
                    
                    
                    case 311465992:
                    {
                        return this._position;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Numeric read path for the int members only, widened to double; a delta of -15 reads as
        /// -15.0. The flags and strings fall to the base.
        /// </summary>
        public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties) {
            unchecked {
                switch (hash) {
                    case 2048064865:
                    {
                        return ((double) (this.LadderPrevRank) );
                    }
                    
                    
                    case 1440900046:
                    {
                        return ((double) (this.LadderRank) );
                    }
                    
                    
                    case 1128017814:
                    {
                        return ((double) (this.LadderDelta) );
                    }
                    
                    
                    case 1693367024:
                    {
                        return ((double) (this.LadderScore) );
                    }
                    
                    
                    case 615275721:
                    {
                        return ((double) (this.Position) );
                    }
                    
                    
                    case 421376480:
                    {
                        return ((double) (this._ladderPrevRank) );
                    }
                    
                    
                    case 834350285:
                    {
                        return ((double) (this._ladderRank) );
                    }
                    
                    
                    case 1158890935:
                    {
                        return ((double) (this._ladderDelta) );
                    }
                    
                    
                    case 1724240145:
                    {
                        return ((double) (this._ladderScore) );
                    }
                    
                    
                    case 311465992:
                    {
                        return ((double) (this._position) );
                    }
                    
                    
                    default:
                    {
                        return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Runs the accessor chosen by hash. The setter cases read dynargs[0] and so need at least
        /// one argument; the getter cases ignore dynargs.
        /// </summary>
        public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs) {
            unchecked {
                switch (hash) {
                    case 1918636190:
                    {
                        // Converts first, then assigns and returns the converted int, so the
                        // caller and the field see the same value.
                        int value = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.LadderPrevRank = value;
                        return value;
                    }
                    
                    
                    case 363650602:
                    {
                        return this.LadderPrevRank;
                    }
                    
                    
                    case 1811403915:
                    {
                        int value1 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.LadderRank = value1;
                        return value1;
                    }
                    
                    
                    case 1272441879:
                    {
                        return this.LadderRank;
                    }
                    
                    
                    case 2146001977:
                    {
                        int value2 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.LadderDelta = value2;
                        return value2;
                    }
                    
                    
                    case 69068589:
                    {
                        return this.LadderDelta;
                    }
                    
                    
                    case 563867539:
                    {
                        int value3 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.LadderScore = value3;
                        return value3;
                    }
                    
                    
                    case 634417799:
                    {
                        return this.LadderScore;
                    }
                    
                    
                    case 752185584:
                    {
                        // Converted with Runtime.toBool before it is assigned and returned.
                        bool value4 = global::haxe.lang.Runtime.toBool(dynargs[0]);
                        this.LadderProcess = value4;
                        return value4;
                    }
                    
                    
                    case 157784292:
                    {
                        return this.LadderProcess;
                    }
                    
                    
                    case 1943598148:
                    {
                        bool value5 = global::haxe.lang.Runtime.toBool(dynargs[0]);
                        this.LadderSuccess = value5;
                        return value5;
                    }
                    
                    
                    case 1349196856:
                    {
                        return this.LadderSuccess;
                    }
                    
                    
                    case 1776229937:
                    {
                        // Returns the live dictionary, not a copy.
                        return this.Avatars;
                    }
                    
                    
                    case 45292245:
                    {
                        // Returns the value of the assignment expression, which is the converted
                        // string just stored.
                        return this.Prize = global::haxe.lang.Runtime.toString(dynargs[0]);
                    }
                    
                    
                    case 526528201:
                    {
                        return this.Prize;
                    }
                    
                    
                    case 590337860:
                    {
                        // Id and Name have getter cases only. Setter names for them reach the
                        // base.
                        return this.Id;
                    }
                    
                    
                    case 865294836:
                    {
                        return this.Name;
                    }
                    
                    
                    case 1858024518:
                    {
                        int value6 = global::haxe.lang.Runtime.toInt(dynargs[0]);
                        this.Position = value6;
                        return value6;
                    }
                    
                    
                    case 1506152658:
                    {
                        return this.Position;
                    }
                    
                    
                    default:
                    {
                        return base.__hx_invokeField(field, hash, dynargs);
                    }
                    
                }
                
            }
        }
        
        
        /// <summary>
        /// Lists the eleven property names, then the eleven backing field names, then the base
        /// class's own names.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            baseArr.push("LadderPrevRank");
            baseArr.push("LadderRank");
            baseArr.push("LadderDelta");
            baseArr.push("LadderScore");
            baseArr.push("LadderProcess");
            baseArr.push("LadderSuccess");
            baseArr.push("Avatars");
            baseArr.push("Prize");
            baseArr.push("Id");
            baseArr.push("Name");
            baseArr.push("Position");
            baseArr.push("_ladderPrevRank");
            baseArr.push("_ladderRank");
            baseArr.push("_ladderDelta");
            baseArr.push("_ladderScore");
            baseArr.push("_ladderProcess");
            baseArr.push("_ladderSuccess");
            baseArr.push("_avatars");
            baseArr.push("_prize");
            baseArr.push("_id");
            baseArr.push("_name");
            baseArr.push("_position");
            base.__hx_getFields(baseArr);
        }
    }
}
