/*
 * Wraps a single Player as an event payload, readable as the Player property or through IHxObject
 * hash-keyed dynamic access. The getter hash yields a Closure, the property and field hashes yield
 * the player, and other names fall to the lookup helpers. Only one hash is writable, through
 * __hx_setField, which replaces the stored player by direct cast. Other object writes and every
 * double-typed write throw, while double reads throw or return 0.0.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// PlayerRoleChangedEventArgs
	/// </summary>
	public sealed class PlayerRoleChangedEventArgs : global::logic.EventArgs, IHxObject
	{
		public    PlayerRoleChangedEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Stores the player as given, null included.
		/// </summary>
		public  PlayerRoleChangedEventArgs(global::model.Player player)
		{
			this._player = player;
		}
		
		
		protected   global::model.Player _player;
		
		public   global::model.Player Player
		{
			get
			{
				return this._get_Player();
			}
			
		}
		
		
		private  global::model.Player _get_Player()
		{
			return this._player;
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
		
		
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			{
				return this.__hx_lookupSetField_f(field, hash, global::haxe.lang.Runtime.toDouble(value));
			}
			
		}
		
		
		/// <summary>
		/// With a single field no switch is needed. The matching hash assigns by cast, so a
		/// non-Player value throws InvalidCastException. Every other hash goes to the throwing
		/// __hx_lookupSetField.
		/// </summary>
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			if (hash == 640679168)
			{
				this._player = ((global::model.Player) (value) );
				
				return value;
			}
			
			return this.__hx_lookupSetField(field, hash, value);
		}
		
		
		public   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 1557450570:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Player", 1557450570)) );
				}
				
				
				case 1817010049:
				{
					return this.Player;
				}
				
				
				case 640679168:
				{
					return this._player;
				}
				
				
				default:
				{
					return this.__hx_lookupField(field, hash, throwErrors, isCheck);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// No member is numeric, so this always defers to the fallback, which throws or returns
		/// 0.0.
		/// </summary>
		public   double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			{
				return this.__hx_lookupField_f(field, hash, throwErrors);
			}
			
		}
		
		
		/// <summary>
		/// The getter hash returns the player directly and ignores dynargs. Other names are fetched
		/// with throwErrors true and invoked as a Function.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			if (hash == 1557450570)
			{
				return this.Player;
			}
			
			return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
		}
		
		
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("Player");
			baseArr.push("_player");
		}
		
	}
}
