/*
 * Bundles a player, a message string and an integer round as an event payload, exposed as
 * read-only properties and through IHxObject hash-keyed dynamic access. The round is the only
 * numeric member, so it alone has double-typed read and write paths. The player and message are
 * reachable only through the object paths. Getter hashes return fresh Closures, property and field
 * hashes return values, and unmatched names fall to helpers that throw or return defaults.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// SendMessageEventArgs
	/// </summary>
	public sealed class SendMessageEventArgs : global::logic.EventArgs, IHxObject
	{
		public    SendMessageEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Stores the three values as given; the round is not range-checked.
		/// </summary>
		public  SendMessageEventArgs(global::model.Player player, string message, int round)
		{
			this._player = player;
			this._message = message;
			this._round = round;
		}
		
		
		protected   global::model.Player _player;
		
		protected   string _message;
		
		protected   int _round;
		
		public   int Round
		{
			get
			{
				return this._get_Round();
			}
			
		}
		
		
		public   string Message
		{
			get
			{
				return this._get_Message();
			}
			
		}
		
		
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
		
		
		private  string _get_Message()
		{
			return this._message;
		}
		
		
		private  int _get_Round()
		{
			return this._round;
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
		/// Only the round has a double write path. The cast truncates toward zero, so 4.9 stores 4,
		/// though 4.9 is what gets returned.
		/// </summary>
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			if (hash == 1766670223)
			{
				this._round = ((int) (value) );
				
				return value;
			}
			
			return this.__hx_lookupSetField_f(field, hash, value);
		}
		
		
		/// <summary>
		/// Round and message are converted with Runtime.toInt and Runtime.toString. The player is
		/// cast directly and throws InvalidCastException on another type.
		/// </summary>
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 1766670223:
				{
					this._round = global::haxe.lang.Runtime.toInt(value);
					
					return value;
				}
				
				
				case 1405718344:
				{
					this._message = global::haxe.lang.Runtime.toString(value);
					
					return value;
				}
				
				
				case 640679168:
				{
					this._player = ((global::model.Player) (value) );
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField(field, hash, value);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Round values come back boxed as int here, whereas __hx_getField_f widens the same value
		/// to double.
		/// </summary>
		public   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 1144833157:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Round", 1144833157)) );
				}
				
				
				case 9660462:
				{
					return this.Round;
				}
				
				
				case 1834794430:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Message", 1834794430)) );
				}
				
				
				case 1734499751:
				{
					return this.Message;
				}
				
				
				case 1557450570:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Player", 1557450570)) );
				}
				
				
				case 1817010049:
				{
					return this.Player;
				}
				
				
				case 1766670223:
				{
					return this._round;
				}
				
				
				case 1405718344:
				{
					return this._message;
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
		/// Widening int to double is exact, so a round of 7 reads as 7.0. Every other name goes to
		/// __hx_lookupField_f.
		/// </summary>
		public   double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			switch (hash)
			{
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
					return this.__hx_lookupField_f(field, hash, throwErrors);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Each getter hash returns its property value without using dynargs. Other names must
		/// resolve to a Function through __hx_getField with throwErrors true.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 1144833157:
				{
					return this.Round;
				}
				
				
				case 1834794430:
				{
					return this.Message;
				}
				
				
				case 1557450570:
				{
					return this.Player;
				}
				
				
				default:
				{
					return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Lists the three properties first, then the three backing fields.
		/// </summary>
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("Round");
			baseArr.push("Message");
			baseArr.push("Player");
			baseArr.push("_round");
			baseArr.push("_message");
			baseArr.push("_player");
		}
		
	}
}
