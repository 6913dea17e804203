/*
 * Holds the settings shared by every game: two strings and seven integers. Each one can be reached
 * three ways: as a public property, as a public backing field whose name starts with an
 * underscore, and by name through the runtime's dynamic field hooks. Each property goes through a
 * private getter and setter that only read or write its backing field, so the property and the
 * field always hold the same value. The overrides switch on the name hash and handle both the
 * property name and the field name here. Any other name goes to the base class.
 */
using haxe.lang;
using haxe.root;

namespace gameLogic {
	/// <summary>
	/// Parameters shared by every game kind: which game, its id and bet, the deck and table limits
	/// and the player counts. A game kind adds its own in a subclass. The hx methods route dynamic
	/// field access by precomputed name hashes.
	/// </summary>
	public class GameParameters : HxObject {
		/// <summary>
		/// Skips __hx_ctor_gameLogic_GameParameters. That helper has an empty body here, so the new
		/// object is the same as one from the parameterless constructor, with every string null and
		/// every integer 0.
		/// </summary>
		public GameParameters(EmptyObject empty) {
		}

		/// <summary>
		/// Does its setup in the static helper. The helper takes the instance as an argument, so it
		/// can run on any GameParameters, a subclass instance included.
		/// </summary>
		public GameParameters() {
			gameLogic.GameParameters.__hx_ctor_gameLogic_GameParameters(this);
		}

		/// <summary>
		/// Every value starts unset (null or 0); the creator fills the ones the game needs.
		/// </summary>
		public static void __hx_ctor_gameLogic_GameParameters(GameParameters __hx_this) {
		}


		/// <summary>
		/// Each public property below follows the same pattern: get and set forward to a private
		/// _get_/_set_ pair, which touches only the matching underscore field.
		/// </summary>
		public string GameId {
			get {
				return this._get_GameId();
			}

			set {
				this._set_GameId(value);
			}
		}


		public string GameName {
			get {
				return this._get_GameName();
			}

			set {
				this._set_GameName(value);
			}
		}


		public int BetAmount {
			get {
				return this._get_BetAmount();
			}

			set {
				this._set_BetAmount(value);
			}
		}


		public int CardsCount {
			get {
				return this._get_CardsCount();
			}

			set {
				this._set_CardsCount(value);
			}
		}


		public int InitialPlayersCount {
			get {
				return this._get_InitialPlayersCount();
			}

			set {
				this._set_InitialPlayersCount(value);
			}
		}


		public int PlayerCardsCount {
			get {
				return this._get_PlayerCardsCount();
			}

			set {
				this._set_PlayerCardsCount(value);
			}
		}


		public int MaxCardsOnTable {
			get {
				return this._get_MaxCardsOnTable();
			}

			set {
				this._set_MaxCardsOnTable(value);
			}
		}


		public int MaxPlayersCount {
			get {
				return this._get_MaxPlayersCount();
			}

			set {
				this._set_MaxPlayersCount(value);
			}
		}


		public int MaxPlayerTurnsMissed {
			get {
				return this._get_MaxPlayerTurnsMissed();
			}

			set {
				this._set_MaxPlayerTurnsMissed(value);
			}
		}


		/// <summary>
		/// Public backing field. Writing it directly skips _set_GameId, which changes nothing today
		/// because that setter only assigns.
		/// </summary>
		public string _gameId;

		private string _get_GameId() {
			return this._gameId;
		}

		/// <summary>
		/// Returns the assigned value so the assignment can be chained. The property setter throws
		/// it away.
		/// </summary>
		private string _set_GameId(string value) {
			return this._gameId = value;
		}


		public string _gameName;

		private string _get_GameName() {
			return this._gameName;
		}

		private string _set_GameName(string value) {
			return this._gameName = value;
		}


		/// <summary>
		/// Starts at 0, like every integer here, until the creator sets it.
		/// </summary>
		public int _betAmount;

		private int _get_BetAmount() {
			return this._betAmount;
		}

		private int _set_BetAmount(int value) {
			return this._betAmount = value;
		}


		public int _cardsCount;

		private int _get_CardsCount() {
			return this._cardsCount;
		}

		private int _set_CardsCount(int value) {
			return this._cardsCount = value;
		}


		public int _initialPlayersCount;

		private int _get_InitialPlayersCount() {
			return this._initialPlayersCount;
		}

		private int _set_InitialPlayersCount(int value) {
			return this._initialPlayersCount = value;
		}


		public int _playerCardsCount;

		private int _get_PlayerCardsCount() {
			return this._playerCardsCount;
		}

		private int _set_PlayerCardsCount(int value) {
			return this._playerCardsCount = value;
		}


		public int _maxCardsOnTable;

		private int _get_MaxCardsOnTable() {
			return this._maxCardsOnTable;
		}

		private int _set_MaxCardsOnTable(int value) {
			return this._maxCardsOnTable = value;
		}


		public int _maxPlayersCount;

		private int _get_MaxPlayersCount() {
			return this._maxPlayersCount;
		}

		private int _set_MaxPlayersCount(int value) {
			return this._maxPlayersCount = value;
		}


		public int _maxPlayerTurnsMissed;

		private int _get_MaxPlayerTurnsMissed() {
			return this._maxPlayerTurnsMissed;
		}

		private int _set_MaxPlayerTurnsMissed(int value) {
			return this._maxPlayerTurnsMissed = value;
		}


		/// <summary>
		/// Numeric write path for dynamic access. Only the seven integer values appear here, so
		/// GameId and GameName fall through to the base class. The double is cast to int, which
		/// truncates toward zero: 2.9 is stored as 2 and -2.9 as -2. The method still returns the
		/// original double, not the stored int.
		/// </summary>
		public override double __hx_setField_f(string field, int hash, double @value, bool handleProperties) {
			switch (hash) {
				// Each value has two cases, one for the property name and one for the underscore
				// field name. Both end in the same backing field, because the property setter only
				// assigns.
				case 1416981993:
				{
					this.BetAmount = ((int) (@value) );
					return @value;
				}

				case 239405514:
				{
					this._betAmount = ((int) (@value) );
					return @value;
				}

				case 1349161292:
				{
					this.CardsCount = ((int) (@value) );
					return @value;
				}

				case 742611531:
				{
					this._cardsCount = ((int) (@value) );
					return @value;
				}

				case 60811265:
				{
					this.InitialPlayersCount = ((int) (@value) );
					return @value;
				}

				case 614172450:
				{
					this._initialPlayersCount = ((int) (@value) );
					return @value;
				}

				case 2027469837:
				{
					this.PlayerCardsCount = ((int) (@value) );
					return @value;
				}

				case 2002308684:
				{
					this._playerCardsCount = ((int) (@value) );
					return @value;
				}

				case 1988687024:
				{
					this.MaxCardsOnTable = ((int) (@value) );
					return @value;
				}

				case 14430033:
				{
					this._maxCardsOnTable = ((int) (@value) );
					return @value;
				}

				case 765534753:
				{
					this.MaxPlayersCount = ((int) (@value) );
					return @value;
				}

				case 938761410:
				{
					this._maxPlayersCount = ((int) (@value) );
					return @value;
				}

				case 1950899276:
				{
					this.MaxPlayerTurnsMissed = ((int) (@value) );
					return @value;
				}

				case 796391947:
				{
					this._maxPlayerTurnsMissed = ((int) (@value) );
					return @value;
				}

				// Names this class does not know, including its string values, are left to the
				// base class and its own rules.
				default:
				{
					return base.__hx_setField_f(field, hash, @value, handleProperties);
				}
			}
		}


		/// <summary>
		/// Object write path for dynamic access. Strings are converted with Runtime.toString and
		/// integers with Runtime.toInt before storing. The return is the value as passed in, not
		/// the converted one.
		/// </summary>
		public override object __hx_setField(string field, int hash, object @value, bool handleProperties) {
			switch (hash) {
				// GameId by property name. The case after it writes _gameId directly. Both leave
				// the same string in _gameId.
				case 93194381:
				{
					this.GameId = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				case 1064347148:
				{
					this._gameId = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				case 248983421:
				{
					this.GameName = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				case 2092657340:
				{
					this._gameName = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				// Integer values arriving as objects go through Runtime.toInt, not a plain cast,
				// so a boxed number of another numeric type can still be stored.
				case 1416981993:
				{
					this.BetAmount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 239405514:
				{
					this._betAmount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 1349161292:
				{
					this.CardsCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 742611531:
				{
					this._cardsCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 60811265:
				{
					this.InitialPlayersCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 614172450:
				{
					this._initialPlayersCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 2027469837:
				{
					this.PlayerCardsCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 2002308684:
				{
					this._playerCardsCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 1988687024:
				{
					this.MaxCardsOnTable = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 14430033:
				{
					this._maxCardsOnTable = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 765534753:
				{
					this.MaxPlayersCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 938761410:
				{
					this._maxPlayersCount = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 1950899276:
				{
					this.MaxPlayerTurnsMissed = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 796391947:
				{
					this._maxPlayerTurnsMissed = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				// Unknown names go to the base class, which is also how a subclass's fields get
				// their chance.
				default:
				{
					return base.__hx_setField(field, hash, @value, handleProperties);
				}
			}
		}


		/// <summary>
		/// Read path for dynamic access. The get_/set_ accessor names return a Closure bound to
		/// this instance under the same hash. Calling that closure leads back into __hx_invokeField
		/// with that hash. Plain property and field names return the current value, boxed for
		/// integers.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
			switch (hash) {
				case 2039682762:
				{
					// The closure holds the instance, so calling it later reads or writes this
					// object's current _gameId, not a copy taken now.
					return new global::haxe.lang.Closure(this, "set_GameId", 2039682762);
				}

				case 1981118550:
				{
					return new global::haxe.lang.Closure(this, "get_GameId", 1981118550);
				}

				case 1491732218:
				{
					return new global::haxe.lang.Closure(this, "set_GameName", 1491732218);
				}

				case 1139860358:
				{
					return new global::haxe.lang.Closure(this, "get_GameName", 1139860358);
				}

				case 1524573132:
				{
					return new global::haxe.lang.Closure(this, "set_BetAmount", 1524573132);
				}

				case 366559680:
				{
					return new global::haxe.lang.Closure(this, "get_BetAmount", 366559680);
				}

				case 1719665161:
				{
					return new global::haxe.lang.Closure(this, "set_CardsCount", 1719665161);
				}

				case 1180703125:
				{
					return new global::haxe.lang.Closure(this, "get_CardsCount", 1180703125);
				}

				case 240580516:
				{
					return new global::haxe.lang.Closure(this, "set_InitialPlayersCount", 240580516);
				}

				case 200642200:
				{
					return new global::haxe.lang.Closure(this, "get_InitialPlayersCount", 200642200);
				}

				case 1677383818:
				{
					return new global::haxe.lang.Closure(this, "set_PlayerCardsCount", 1677383818);
				}

				case 390275350:
				{
					return new global::haxe.lang.Closure(this, "get_PlayerCardsCount", 390275350);
				}

				case 1043379923:
				{
					return new global::haxe.lang.Closure(this, "set_MaxCardsOnTable", 1043379923);
				}

				case 26461127:
				{
					return new global::haxe.lang.Closure(this, "get_MaxCardsOnTable", 26461127);
				}

				case 1967711300:
				{
					return new global::haxe.lang.Closure(this, "set_MaxPlayersCount", 1967711300);
				}

				case 950792504:
				{
					return new global::haxe.lang.Closure(this, "get_MaxPlayersCount", 950792504);
				}

				case 1237252937:
				{
					return new global::haxe.lang.Closure(this, "set_MaxPlayerTurnsMissed", 1237252937);
				}

				case 920943061:
				{
					return new global::haxe.lang.Closure(this, "get_MaxPlayerTurnsMissed", 920943061);
				}

				// From here on, property and field names return the same stored value, because
				// each getter only reads its field.
				case 93194381:
				{
					return this.GameId;
				}

				case 1064347148:
				{
					return this._gameId;
				}

				case 248983421:
				{
					return this.GameName;
				}

				case 2092657340:
				{
					return this._gameName;
				}

				case 1416981993:
				{
					return this.BetAmount;
				}

				case 239405514:
				{
					return this._betAmount;
				}

				case 1349161292:
				{
					return this.CardsCount;
				}

				case 742611531:
				{
					return this._cardsCount;
				}

				case 60811265:
				{
					return this.InitialPlayersCount;
				}

				case 614172450:
				{
					return this._initialPlayersCount;
				}

				case 2027469837:
				{
					return this.PlayerCardsCount;
				}

				case 2002308684:
				{
					return this._playerCardsCount;
				}

				case 1988687024:
				{
					return this.MaxCardsOnTable;
				}

				case 14430033:
				{
					return this._maxCardsOnTable;
				}

				case 765534753:
				{
					return this.MaxPlayersCount;
				}

				case 938761410:
				{
					return this._maxPlayersCount;
				}

				case 1950899276:
				{
					return this.MaxPlayerTurnsMissed;
				}

				case 796391947:
				{
					return this._maxPlayerTurnsMissed;
				}

				// throwErrors, isCheck and handleProperties are only passed on. None of the cases
				// above looks at them.
				default:
				{
					return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
				}
			}
		}


		/// <summary>
		/// Numeric read path. It returns the seven integer values widened to double, so BetAmount
		/// 50 comes back as 50.0. The string values are left to the base class.
		/// </summary>
		public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties) {
			switch (hash) {
				case 1416981993:
				{
					return this.BetAmount;
				}

				case 239405514:
				{
					return this._betAmount;
				}

				case 1349161292:
				{
					return this.CardsCount;
				}

				case 742611531:
				{
					return this._cardsCount;
				}

				case 60811265:
				{
					return this.InitialPlayersCount;
				}

				case 614172450:
				{
					return this._initialPlayersCount;
				}

				case 2027469837:
				{
					return this.PlayerCardsCount;
				}

				case 2002308684:
				{
					return this._playerCardsCount;
				}

				case 1988687024:
				{
					return this.MaxCardsOnTable;
				}

				case 14430033:
				{
					return this._maxCardsOnTable;
				}

				case 765534753:
				{
					return this.MaxPlayersCount;
				}

				case 938761410:
				{
					return this._maxPlayersCount;
				}

				case 1950899276:
				{
					return this.MaxPlayerTurnsMissed;
				}

				case 796391947:
				{
					return this._maxPlayerTurnsMissed;
				}

				// A string value asked for as a number ends up here, in the base class.
				default:
				{
					return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
				}
			}
		}

		/// <summary>
		/// Invoke path for the accessor names offered as closures by __hx_getField. Each set_ case
		/// converts dynargs[0] and returns the value just stored. Each get_ case ignores dynargs
		/// and returns the current value.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, Array dynargs) {
			switch (hash) {
				case 2039682762:
				{
					// The assignment expression yields the converted string, so the caller gets
					// back what was stored.
					return this.GameId = global::haxe.lang.Runtime.toString(dynargs[0]);
				}

				case 1981118550:
				{
					return this.GameId;
				}

				case 1491732218:
				{
					return this.GameName = global::haxe.lang.Runtime.toString(dynargs[0]);
				}

				case 1139860358:
				{
					return this.GameName;
				}

				case 1524573132:
				{
					// Example: invoking set_BetAmount with a boxed 100 stores 100 in _betAmount
					// and returns 100.
					return this.BetAmount = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 366559680:
				{
					return this.BetAmount;
				}

				case 1719665161:
				{
					return this.CardsCount = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 1180703125:
				{
					return this.CardsCount;
				}

				case 240580516:
				{
					return this.InitialPlayersCount = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 200642200:
				{
					return this.InitialPlayersCount;
				}

				case 1677383818:
				{
					return this.PlayerCardsCount = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 390275350:
				{
					return this.PlayerCardsCount;
				}

				case 1043379923:
				{
					return this.MaxCardsOnTable = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 26461127:
				{
					return this.MaxCardsOnTable;
				}

				case 1967711300:
				{
					return this.MaxPlayersCount = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 950792504:
				{
					return this.MaxPlayersCount;
				}

				case 1237252937:
				{
					return this.MaxPlayerTurnsMissed = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 920943061:
				{
					return this.MaxPlayerTurnsMissed;
				}

				// Other method names go to the base class, where a subclass's own methods are
				// handled.
				default:
				{
					return base.__hx_invokeField(field, hash, dynargs);
				}
			}
		}

		/// <summary>
		/// Lists the names this level can serve, so the runtime can enumerate them: first the nine
		/// property names, then the nine backing field names. The get_/set_ accessor names are not
		/// listed, even though __hx_getField answers to them.
		/// </summary>
		public override void __hx_getFields(Array<object> baseArr) {
			baseArr.push("GameId");
			baseArr.push("GameName");
			baseArr.push("BetAmount");
			baseArr.push("CardsCount");
			baseArr.push("InitialPlayersCount");
			baseArr.push("PlayerCardsCount");
			baseArr.push("MaxCardsOnTable");
			baseArr.push("MaxPlayersCount");
			baseArr.push("MaxPlayerTurnsMissed");
			baseArr.push("_gameId");
			baseArr.push("_gameName");
			baseArr.push("_betAmount");
			baseArr.push("_cardsCount");
			baseArr.push("_initialPlayersCount");
			baseArr.push("_playerCardsCount");
			baseArr.push("_maxCardsOnTable");
			baseArr.push("_maxPlayersCount");
			baseArr.push("_maxPlayerTurnsMissed");
			// The base class adds its names after this class's names, so this class's names come
			// first in baseArr.
			base.__hx_getFields(baseArr);
		}
	}
}
