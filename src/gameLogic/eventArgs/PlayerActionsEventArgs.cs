/*
 * Holds a player and a list of action descriptions as an event payload. Both are exposed through
 * read-only properties and through the Haxe IHxObject dynamic-field protocol. Dynamic reads switch
 * on the field-name hash: getter hashes return a Closure bound to this object, property hashes
 * return the current value, field hashes read the backing field, and any other name falls to
 * __hx_lookupField. Dynamic writes through __hx_setField can replace either backing field even
 * though the properties have no setters. Unknown names and every double-typed write end in an
 * exception.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// PlayerActionsEventArgs
	/// </summary>
	public sealed class PlayerActionsEventArgs : global::logic.EventArgs, IHxObject
	{
		/// <summary>
		/// Leaves both fields null until __hx_setField assigns them.
		/// </summary>
		public    PlayerActionsEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Stores both arguments as given, with no null checks.
		/// </summary>
		public  PlayerActionsEventArgs(global::model.Player player, global::logic.List<global::model.ActionDescription> actions)
		{
			this._actions = actions;
			this._player = player;
		}
		
		
		protected   global::logic.List<global::model.ActionDescription> _actions;
		
		protected   global::model.Player _player;
		
		public   global::model.Player Player
		{
			get
			{
				return this._get_Player();
			}
			
		}
		
		
		public   global::logic.List<global::model.ActionDescription> Actions
		{
			get
			{
				return this._get_Actions();
			}
			
		}
		
		
		private  global::logic.List<global::model.ActionDescription> _get_Actions()
		{
			return this._actions;
		}
		
		
		private  global::model.Player _get_Player()
		{
			return this._player;
		}
		
		
		/// <summary>
		/// Fields can never be removed, so this always reports false.
		/// </summary>
		public   bool __hx_deleteField(string field, int hash)
		{
			return false;
		}
		
		
		/// <summary>
		/// Handles names that no switch matched. With isCheck set, the missing name yields
		/// Runtime.undefined instead of an error; otherwise throwErrors decides between throwing a
		/// HaxeException and returning null.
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
		/// Neither field is numeric, so every double write ends in __hx_lookupSetField_f, which
		/// throws.
		/// </summary>
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			{
				return this.__hx_lookupSetField_f(field, hash, global::haxe.lang.Runtime.toDouble(value));
			}
			
		}
		
		
		/// <summary>
		/// Assigns the backing field whose hash matches by a plain cast, so a value of another type
		/// throws InvalidCastException. The value as passed in is returned.
		/// </summary>
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 640679168:
				{
					this._player = ((global::model.Player) (value) );
					
					return value;
				}
				
				
				case 551968126:
				{
					this._actions = ((global::logic.List<global::model.ActionDescription>) (value) );
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField(field, hash, value);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Each call on a getter hash builds a new Closure. Property and field hashes return the
		/// same stored references, and handleProperties is not consulted.
		/// </summary>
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
				
				
				case 981044212:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Actions", 981044212)) );
				}
				
				
				case 880749533:
				{
					return this.Actions;
				}
				
				
				case 640679168:
				{
					return this._player;
				}
				
				
				case 551968126:
				{
					return this._actions;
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
		/// Calling a getter by its hash returns the property value directly and ignores dynargs.
		/// Any other name is fetched with throwErrors true and invoked as a Function, so an unknown
		/// name throws from the lookup and a non-function value fails the cast.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 1557450570:
				{
					return this.Player;
				}
				
				
				case 981044212:
				{
					return this.Actions;
				}
				
				
				default:
				{
					return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Appends the two property names first, then the two backing-field names.
		/// </summary>
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("Player");
			baseArr.push("Actions");
			baseArr.push("_player");
			baseArr.push("_actions");
		}
		
	}
}
