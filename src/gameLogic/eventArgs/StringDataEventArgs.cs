/*
 * Carries one string as an event payload, available as the Data property or through the IHxObject
 * dynamic-field protocol keyed by name hash. The getter hash yields a Closure, and the property
 * and field hashes yield the string. One hash is writable, with Runtime.toString conversion. Any
 * other access, including every double-typed one, ends in the throwing or defaulting lookup
 * helpers.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// StringDataEventArgs
	/// </summary>
	public sealed class StringDataEventArgs : global::logic.EventArgs, IHxObject
	{
		public    StringDataEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Keeps the string as given, with no check for null or emptiness.
		/// </summary>
		public  StringDataEventArgs(string data)
		{
			this._data = data;
		}
		
		
		protected   string _data;
		
		public   string Data
		{
			get
			{
				return this._get_Data();
			}
			
		}
		
		
		private  string _get_Data()
		{
			return this._data;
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
		/// There is no numeric field, so this always throws via __hx_lookupSetField_f.
		/// </summary>
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			{
				return this.__hx_lookupSetField_f(field, hash, global::haxe.lang.Runtime.toDouble(value));
			}
			
		}
		
		
		/// <summary>
		/// The single writable hash converts with Runtime.toString before storing, and returns the
		/// value as passed in. Any other hash throws.
		/// </summary>
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			if (hash == 1970565641)
			{
				this._data = global::haxe.lang.Runtime.toString(value);
				
				return value;
			}
			
			return this.__hx_lookupSetField(field, hash, value);
		}
		
		
		/// <summary>
		/// The getter hash allocates a new Closure per call, while the property and field hashes
		/// return the same stored string.
		/// </summary>
		public   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 754400723:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Data", 754400723)) );
				}
				
				
				case 758940234:
				{
					return this.Data;
				}
				
				
				case 1970565641:
				{
					return this._data;
				}
				
				
				default:
				{
					return this.__hx_lookupField(field, hash, throwErrors, isCheck);
				}
				
			}
			
		}
		
		
		public   double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			{
				return this.__hx_lookupField_f(field, hash, throwErrors);
			}
			
		}
		
		
		/// <summary>
		/// The getter hash returns Data directly. Anything else is resolved through __hx_getField
		/// with throwErrors true and must be a Function.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			if (hash == 754400723)
			{
				return this.Data;
			}
			
			return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
		}
		
		
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("Data");
			baseArr.push("_data");
		}
		
	}
}
