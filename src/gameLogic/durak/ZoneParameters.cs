/*
 * Holds the two strings of a zone description and gives them out read-only through
 * ElementsVisibility and ElementType, while the Haxe runtime can reach the same data dynamically.
 * The string constructor delegates to the static __hx_ctor method; the EmptyObject constructor
 * sets nothing. The __hx_ overrides map a hashed field name to a field or getter and pass any
 * unknown hash to the base class. The names and hashes must stay in step across setField,
 * getField, invokeField and getFields.
 */
using haxe.lang;
using haxe.root;

namespace gameLogic.durak {
	/// <summary>
	/// How a zone is made: who sees its elements ("All" or "None") and what kind of element it holds.
	/// The model creates each described zone with these two values.
	/// </summary>
	public sealed class ZoneParameters : HxObject {
		/// <summary>
		/// Both fields stay null with this constructor.
		/// </summary>
		public ZoneParameters(EmptyObject empty) {
		}

		public ZoneParameters(string elementsVisibility, string elementType) {
			gameLogic.durak.ZoneParameters.__hx_ctor_gameLogic_durak_ZoneParameters(this, elementsVisibility, elementType);
		}

		public static void __hx_ctor_gameLogic_durak_ZoneParameters(ZoneParameters __hx_this, string elementsVisibility, string elementType) {
			__hx_this._elementsVisibility = elementsVisibility;
			__hx_this._elementType = elementType;
		}

		public string ElementType {
			get {
				return this._get_ElementType();
			}
		}

		public string ElementsVisibility {
			get {
				return this._get_ElementsVisibility();
			}
		}

		public string _elementType;

		public string _elementsVisibility;

		private string _get_ElementType() {
			return this._elementType;
		}

		private string _get_ElementsVisibility() {
			return this._elementsVisibility;
		}

		/// <summary>
		/// Only the two backing fields can be set dynamically; the value goes through
		/// Runtime.toString, and the property names fall to the base class.
		/// </summary>
		public override object __hx_setField(string field, int hash, object @value, bool handleProperties) {
			switch (hash) {
				case 1451526551:
				{
					this._elementType = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				case 616953608:
				{
					this._elementsVisibility = global::haxe.lang.Runtime.toString(@value);
					return @value;
				}

				default:
				{
					return base.__hx_setField(field, hash, @value, handleProperties);
				}
			}
		}

		/// <summary>
		/// The getter names give a Closure bound to this object, while the property and field names
		/// give the current string.
		/// </summary>
		public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
			switch (hash) {
				case 361704205:
				{
					return new global::haxe.lang.Closure(this, "get_ElementType", 361704205);
				}

				case 1420653430:
				{
					return this.ElementType;
				}

				case 1375866962:
				{
					return new global::haxe.lang.Closure(this, "get_ElementsVisibility", 1375866962);
				}

				case 2020448009:
				{
					return this.ElementsVisibility;
				}

				case 1451526551:
				{
					return this._elementType;
				}

				case 616953608:
				{
					return this._elementsVisibility;
				}

				default:
				{
					return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
				}
			}
		}

		/// <summary>
		/// Calling a getter by name returns its value; dynargs is not used.
		/// </summary>
		public override object __hx_invokeField(string field, int hash, Array dynargs) {
			switch (hash) {
				case 361704205:
				{
					return this.ElementType;
				}

				case 1375866962:
				{
					return this.ElementsVisibility;
				}

				default:
				{
					return base.__hx_invokeField(field, hash, dynargs);
				}
			}
		}

		public override void __hx_getFields(Array<object> baseArr) {
			baseArr.push("ElementType");
			baseArr.push("ElementsVisibility");
			baseArr.push("_elementType");
			baseArr.push("_elementsVisibility");
			base.__hx_getFields(baseArr);
		}
	}
}
