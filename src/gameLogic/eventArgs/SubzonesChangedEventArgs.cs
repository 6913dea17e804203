/*
 * Holds a new list of subzones, an old list and a zone name as an event payload. These are exposed
 * as read-only properties and through IHxObject hash-keyed access. Reads switch on the name hash:
 * getter hashes build a Closure, property and field hashes return the stored reference, and others
 * fall to __hx_lookupField. Writes through __hx_setField can replace any of the three fields,
 * casting the lists and converting the name with Runtime.toString. There are no numeric members,
 * so every double-typed read or write goes to the lookup fallbacks.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// SubzonesChangedEventArgs
	/// </summary>
	public sealed class SubzonesChangedEventArgs : global::logic.EventArgs, IHxObject
	{
		public    SubzonesChangedEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// The argument order is new subzones, then old, then the name. Swapping the two lists at a
		/// call site still compiles because they share a type.
		/// </summary>
		public  SubzonesChangedEventArgs(global::logic.List<global::model.Zone> newSubzones, global::logic.List<global::model.Zone> oldSubzones, string zoneName)
		{
			this._newSubzones = newSubzones;
			this._oldSubzones = oldSubzones;
			this._zoneName = zoneName;
		}
		
		
		/// <summary>
		/// Both lists share one type, so only which field holds a list tells new from old, both
		/// here and in the dynamic switches.
		/// </summary>
		protected   global::logic.List<global::model.Zone> _newSubzones;
		
		protected   global::logic.List<global::model.Zone> _oldSubzones;
		
		protected   string _zoneName;
		
		public   string ZoneName
		{
			get
			{
				return this._get_ZoneName();
			}
			
		}
		
		
		public   global::logic.List<global::model.Zone> OldSubzones
		{
			get
			{
				return this._get_OldSubzones();
			}
			
		}
		
		
		public   global::logic.List<global::model.Zone> NewSubzones
		{
			get
			{
				return this._get_NewSubzones();
			}
			
		}
		
		
		private  global::logic.List<global::model.Zone> _get_NewSubzones()
		{
			return this._newSubzones;
		}
		
		
		private  global::logic.List<global::model.Zone> _get_OldSubzones()
		{
			return this._oldSubzones;
		}
		
		
		private  string _get_ZoneName()
		{
			return this._zoneName;
		}
		
		
		public   bool __hx_deleteField(string field, int hash)
		{
			return false;
		}
		
		
		public   object __hx_lookupField(string field, int hash, bool throwErrors, bool isCheck)
		{
			if (isCheck)
			{
				return global::haxe.lang.Runtime.undefined;
			}
			else
			{
				if (throwErrors)
				{
					throw global::haxe.lang.HaxeException.wrap("Field not found.");
				}
				else
				{
					return default(object);
				}
				
			}
			
		}
		
		
		public   double __hx_lookupField_f(string field, int hash, bool throwErrors)
		{
			if (throwErrors)
			{
				throw global::haxe.lang.HaxeException.wrap("Field not found or incompatible field type.");
			}
			else
			{
				return default(double);
			}
			
		}
		
		
		public   object __hx_lookupSetField(string field, int hash, object value)
		{
			throw global::haxe.lang.HaxeException.wrap("Cannot access field for writing.");
		}
		
		
		public   double __hx_lookupSetField_f(string field, int hash, double value)
		{
			throw global::haxe.lang.HaxeException.wrap("Cannot access field for writing or incompatible type.");
		}
		
		
		/// <summary>
		/// No field is numeric, so every double write ends in the throwing __hx_lookupSetField_f.
		/// </summary>
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			{
				return this.__hx_lookupSetField_f(field, hash, global::haxe.lang.Runtime.toDouble(value));
			}
			
		}
		
		
		/// <summary>
		/// Lists are cast directly and throw InvalidCastException on another type, while the zone
		/// name is converted rather than cast. The value as passed in is returned.
		/// </summary>
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 1744944630:
				{
					this._zoneName = global::haxe.lang.Runtime.toString(value);
					
					return value;
				}
				
				
				case 275426575:
				{
					this._oldSubzones = ((global::logic.List<global::model.Zone>) (value) );
					
					return value;
				}
				
				
				case 1970128328:
				{
					this._newSubzones = ((global::logic.List<global::model.Zone>) (value) );
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField(field, hash, value);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Each getter hash allocates a new Closure per call. Property and field hashes return the
		/// same stored references.
		/// </summary>
		public   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 792147648:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_ZoneName", 792147648)));
				}
				
				
				case 2048754359:
				{
					return this.ZoneName;
				}
				
				
				case 1333087877:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_OldSubzones", 1333087877)));
				}
				
				
				case 244553454:
				{
					return this.OldSubzones;
				}
				
				
				case 880305982:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_NewSubzones", 880305982)));
				}
				
				
				case 1939255207:
				{
					return this.NewSubzones;
				}
				
				
				case 1744944630:
				{
					return this._zoneName;
				}
				
				
				case 275426575:
				{
					return this._oldSubzones;
				}
				
				
				case 1970128328:
				{
					return this._newSubzones;
				}
				
				
				default:
				{
					return this.__hx_lookupField(field, hash, throwErrors, isCheck);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// With nothing numeric to read, this always returns the fallback's 0.0 or exception.
		/// </summary>
		public   double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			{
				return this.__hx_lookupField_f(field, hash, throwErrors);
			}
			
		}
		
		
		/// <summary>
		/// Getter hashes return the property value without using dynargs. Other names are looked up
		/// with throwErrors true and invoked as a Function.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 792147648:
				{
					return this.ZoneName;
				}
				
				
				case 1333087877:
				{
					return this.OldSubzones;
				}
				
				
				case 880305982:
				{
					return this.NewSubzones;
				}
				
				
				default:
				{
					return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
				}
				
			}
			
		}
		
		
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("ZoneName");
			baseArr.push("OldSubzones");
			baseArr.push("NewSubzones");
			baseArr.push("_zoneName");
			baseArr.push("_oldSubzones");
			baseArr.push("_newSubzones");
		}
		
	}
}
