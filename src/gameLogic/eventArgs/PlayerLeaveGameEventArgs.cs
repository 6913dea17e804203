/*
 * Describes a player leaving a game by id, with a flag for whether it was a surrender. Both values
 * are exposed through read-only properties and through hash-keyed IHxObject access. Reads return a
 * Closure for each getter hash, the value for each property or field hash, and fall to
 * __hx_lookupField otherwise. Writes through __hx_setField convert with Runtime.toBool and
 * Runtime.toString, so the flag and id can be replaced after construction; every double-typed
 * write throws.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// PlayerLeaveGameEventArgs
	/// </summary>
	public sealed class PlayerLeaveGameEventArgs : global::logic.EventArgs, IHxObject
	{
		public    PlayerLeaveGameEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Stores the id and flag as given; playerId is not checked for null or emptiness.
		/// </summary>
		public  PlayerLeaveGameEventArgs(string playerId, bool isSurrender)
		{
			this._playerId = playerId;
			this._isSurrender = isSurrender;
		}
		
		
		protected   string _playerId;
		
		protected   bool _isSurrender;
		
		public   bool IsSurrender
		{
			get
			{
				return this._get_IsSurrender();
			}
			
		}
		
		
		public   string PlayerId
		{
			get
			{
				return this._get_PlayerId();
			}
			
		}
		
		
		private  string _get_PlayerId()
		{
			return this._playerId;
		}
		
		
		private  bool _get_IsSurrender()
		{
			return this._isSurrender;
		}
		
		
		public   bool __hx_deleteField(string field, int hash)
		{
			return false;
		}
		
		
		/// <summary>
		/// With isCheck set, a missing name yields Runtime.undefined. Otherwise throwErrors chooses
		/// between throwing a HaxeException and returning null.
		/// </summary>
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
		/// Neither field is numeric, so this always ends in the throwing __hx_lookupSetField_f.
		/// </summary>
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			{
				return this.__hx_lookupSetField_f(field, hash, global::haxe.lang.Runtime.toDouble(value));
			}
			
		}
		
		
		/// <summary>
		/// Values are converted through Runtime.toBool and Runtime.toString rather than cast. The
		/// original value, not the converted one, is returned.
		/// </summary>
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 885196189:
				{
					this._isSurrender = global::haxe.lang.Runtime.toBool(value);
					
					return value;
				}
				
				
				case 266960123:
				{
					this._playerId = global::haxe.lang.Runtime.toString(value);
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField(field, hash, value);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// IsSurrender and _isSurrender come back boxed as bool. Each getter hash builds a fresh
		/// Closure bound to this instance.
		/// </summary>
		public   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 1942857491:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_IsSurrender", 1942857491)) );
				}
				
				
				case 854323068:
				{
					return this.IsSurrender;
				}
				
				
				case 1461646789:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_PlayerId", 1461646789)) );
				}
				
				
				case 570769852:
				{
					return this.PlayerId;
				}
				
				
				case 885196189:
				{
					return this._isSurrender;
				}
				
				
				case 266960123:
				{
					return this._playerId;
				}
				
				
				default:
				{
					return this.__hx_lookupField(field, hash, throwErrors, isCheck);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// With no numeric members, every double read is delegated to the fallback, giving 0.0 or
		/// an exception.
		/// </summary>
		public   double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			{
				return this.__hx_lookupField_f(field, hash, throwErrors);
			}
			
		}
		
		
		/// <summary>
		/// Getter hashes return the property directly and ignore dynargs. Anything else must
		/// resolve to a Function, or the cast throws.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 1942857491:
				{
					return this.IsSurrender;
				}
				
				
				case 1461646789:
				{
					return this.PlayerId;
				}
				
				
				default:
				{
					return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
				}
				
			}
			
		}
		
		
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("IsSurrender");
			baseArr.push("PlayerId");
			baseArr.push("_isSurrender");
			baseArr.push("_playerId");
		}
		
	}
}
