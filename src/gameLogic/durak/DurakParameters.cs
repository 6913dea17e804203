/*
 * Durak-specific settings on top of GameParameters: a maximum card count for the first beat and a
 * game kind string, each kept in a public backing field behind a property. The class also answers
 * the runtime's reflective field access. The __hx_ methods switch on an integer hash of the field
 * name and handle this class's properties, backing fields and accessor closures. Every other hash
 * goes to the base class.
 */
using haxe.lang;
using haxe.root;
using logic;
using model;

namespace gameLogic.durak {
	public sealed class DurakParameters : GameParameters {
		/// <summary>
		/// Builds the object without running the __hx_ctor initializer chain.
		/// </summary>
		public DurakParameters(EmptyObject empty) : base(haxe.lang.EmptyObject.EMPTY) {
		}

		/// <summary>
		/// Normal construction: runs the static initializer, which in turn runs the GameParameters
		/// initializer.
		/// </summary>
		public DurakParameters() : base(haxe.lang.EmptyObject.EMPTY) {
			gameLogic.durak.DurakParameters.__hx_ctor_gameLogic_durak_DurakParameters(this);
		}

		public static void __hx_ctor_gameLogic_durak_DurakParameters(DurakParameters __hx_this) {
			gameLogic.GameParameters.__hx_ctor_gameLogic_GameParameters(__hx_this);
		}

		public int MaxCardsInFirstBeat {
			get {
				return this._get_MaxCardsInFirstBeat();
			}

			set {
				this._set_MaxCardsInFirstBeat(value);
			}
		}

		public string GameKind {
			get {
				return this._get_GameKind();
			}

			set {
				this._set_GameKind(value);
			}
		}

		public string _gameKind;

		private string _get_GameKind() {
			return this._gameKind;
		}

		private string _set_GameKind(string value) {
			return this._gameKind = value;
		}

		public int _maxCardsInFirstBeat;

		private int _get_MaxCardsInFirstBeat() {
			return this._maxCardsInFirstBeat;
		}

		private int _set_MaxCardsInFirstBeat(int value) {
			return this._maxCardsInFirstBeat = value;
		}

		/// <summary>
		/// Float path of the reflective set. Only the integer field is handled here, and the int
		/// cast truncates the value, so 6.9 becomes 6.
		/// </summary>
		public override double __hx_setField_f(string field, int hash, double @value, bool handleProperties) {
			switch (hash) {
				case 1720258530:
				{
					// Goes through the property; the next case writes the backing field directly.
					this.MaxCardsInFirstBeat = ((int) (@value) );
					return @value;
				}

				case 126136067:
				{
					this._maxCardsInFirstBeat = ((int) (@value) );
					return @value;
				}

				default:
				{
					return base.__hx_setField_f(field, hash, @value, handleProperties);
				}
			}
		}

		/// <summary>
		/// Object path of the reflective set. Runtime.toInt and Runtime.toString convert the
		/// dynamic value before storing it, but the method returns the value as it was given, not
		/// the converted one.
		/// </summary>
		public override object __hx_setField(string field, int hash, object @value, bool handleProperties) {
			switch (hash) {
				case 1720258530:
				{
					this.MaxCardsInFirstBeat = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 216112774:
				{
					this.GameKind = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				case 126136067:
				{
					this._maxCardsInFirstBeat = global::haxe.lang.Runtime.toInt(@value);
					return @value;
				}

				case 2059786693:
				{
					this._gameKind = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				default:
				{
					return base.__hx_setField(field, hash, @value, handleProperties);
				}
			}
		}

		/// <summary>
		/// The get_ and set_ hashes return Closure objects bound to this instance, which
		/// __hx_invokeField later resolves; the plain-name hashes return current values.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
			switch (hash) {
				case 1900027781:
				{
					return new global::haxe.lang.Closure(this, "set_MaxCardsInFirstBeat", 1900027781);
				}

				case 1860089465:
				{
					return new global::haxe.lang.Closure(this, "get_MaxCardsInFirstBeat", 1860089465);
				}

				case 1720258530:
				{
					return this.MaxCardsInFirstBeat;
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

				case 126136067:
				{
					return this._maxCardsInFirstBeat;
				}

				case 2059786693:
				{
					return this._gameKind;
				}

				default:
				{
					return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
				}
			}
		}

		/// <summary>
		/// Float read path. Only MaxCardsInFirstBeat and its backing field are numeric, so a
		/// GameKind hash falls through to the base class.
		/// </summary>
		public override double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties) {
			switch (hash) {
				case 1720258530:
				{
					return this.MaxCardsInFirstBeat;
				}

				case 126136067:
				{
					return this._maxCardsInFirstBeat;
				}

				default:
				{
					return base.__hx_getField_f(field, hash, throwErrors, handleProperties);
				}
			}
		}

		/// <summary>
		/// Runs an accessor closure by hash. set_ takes dynargs[0] and returns the assigned value;
		/// get_ ignores its arguments.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, Array dynargs) {
			switch (hash) {
				case 1900027781:
				{
					return this.MaxCardsInFirstBeat = global::haxe.lang.Runtime.toInt(dynargs[0]);
				}

				case 1860089465:
				{
					return this.MaxCardsInFirstBeat;
				}

				case 1458861571:
				{
					return this.GameKind = global::haxe.lang.Runtime.toString(dynargs[0]);
				}

				case 1106989711:
				{
					return this.GameKind;
				}

				default:
				{
					return base.__hx_invokeField(field, hash, dynargs);
				}
			}
		}

		/// <summary>
		/// Pushes this class's four names before the base class adds its own, so the subclass
		/// fields come first in the list.
		/// </summary>
		public override void __hx_getFields(Array<object> baseArr) {
			baseArr.push("MaxCardsInFirstBeat");
			baseArr.push("GameKind");
			baseArr.push("_maxCardsInFirstBeat");
			baseArr.push("_gameKind");
			base.__hx_getFields(baseArr);
		}
	}
}
