/*
 * Carries a game state, a boolean flag and a long time value as an event payload, read through
 * properties or through IHxObject hash-keyed access. The class is not sealed and every
 * dynamic-access method is virtual, so a subclass can override field lookup and extend the
 * switches. The long value has no double path: __hx_getField_f and __hx_setField_f handle no hash
 * and end in the lookup fallbacks. As a result, the time is reachable dynamically only as a boxed
 * object.
 */
using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// TableSetupFinishedEventArgs
	/// </summary>
	public class TableSetupFinishedEventArgs : global::logic.EventArgs, IHxObject
	{
		public    TableSetupFinishedEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// Stores all three values unchanged, with no conversion of the time value.
		/// </summary>
		public  TableSetupFinishedEventArgs(global::model.GameDataState state, bool isContinue, long time)
		{
			this._state = state;
			this._isContinue = isContinue;
			this._time = time;
		}
		
		
		protected   global::model.GameDataState _state;
		
		protected   bool _isContinue;
		
		protected   long _time;
		
		public   long Time
		{
			get
			{
				return this._get_Time();
			}
			
		}
		
		
		public   bool IsContinue
		{
			get
			{
				return this._get_IsContinue();
			}
			
		}
		
		
		public   global::model.GameDataState State
		{
			get
			{
				return this._get_State();
			}
			
		}
		
		
		private  global::model.GameDataState _get_State()
		{
			return this._state;
		}
		
		
		private  bool _get_IsContinue()
		{
			return this._isContinue;
		}
		
		
		private  long _get_Time()
		{
			return this._time;
		}
		
		
		public   virtual  bool __hx_deleteField(string field, int hash)
		{
			return false;
		}
		
		
		public   virtual  object __hx_lookupField(string field, int hash, bool throwErrors, bool isCheck)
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
		
		
		public   virtual  double __hx_lookupField_f(string field, int hash, bool throwErrors)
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
		
		
		public   virtual  object __hx_lookupSetField(string field, int hash, object value)
		{
			throw global::haxe.lang.HaxeException.wrap("Cannot access field for writing.");
		}
		
		
		public   virtual  double __hx_lookupSetField_f(string field, int hash, double value)
		{
			throw global::haxe.lang.HaxeException.wrap("Cannot access field for writing or incompatible type.");
		}
		
		
		/// <summary>
		/// The long time has no double write path, so even a numeric write to it throws through
		/// __hx_lookupSetField_f.
		/// </summary>
		public   virtual  double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			{
				return this.__hx_lookupSetField_f(field, hash, global::haxe.lang.Runtime.toDouble(value));
			}
			
		}
		
		
		/// <summary>
		/// Time is set by an unboxing cast, so the value must be a boxed long; a boxed int or
		/// double throws InvalidCastException even when the number would fit. The flag is converted
		/// with Runtime.toBool and the state is cast.
		/// </summary>
		public   virtual  object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 911340:
				{
					this._time = ((long) (value) );
					
					return value;
				}
				
				
				case 2130821008:
				{
					this._isContinue = global::haxe.lang.Runtime.toBool(value);
					
					return value;
				}
				
				
				case 2146614610:
				{
					this._state = ((global::model.GameDataState) (value) );
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField(field, hash, value);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Time and _time come back as boxed long values. Getter hashes return new Closures bound
		/// to this instance.
		/// </summary>
		public   virtual  object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 932230070:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Time", 932230070)) );
				}
				
				
				case 936769581:
				{
					return ( ( this.Time) );
				}
				
				
				case 421428954:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_IsContinue", 421428954)) );
				}
				
				
				case 589887121:
				{
					return this.IsContinue;
				}
				
				
				case 1524777544:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_State", 1524777544)) );
				}
				
				
				case 389604849:
				{
					return this.State;
				}
				
				
				case 911340:
				{
					return ( ( this._time) );
				}
				
				
				case 2130821008:
				{
					return this._isContinue;
				}
				
				
				case 2146614610:
				{
					return this._state;
				}
				
				
				default:
				{
					return this.__hx_lookupField(field, hash, throwErrors, isCheck);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// No hash is handled, so the time cannot be read as a double here; the fallback throws or
		/// returns 0.0.
		/// </summary>
		public   virtual  double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			{
				return this.__hx_lookupField_f(field, hash, throwErrors);
			}
			
		}
		
		
		/// <summary>
		/// Getter hashes return values directly and ignore dynargs. Others must resolve to a
		/// Function through __hx_getField with throwErrors true.
		/// </summary>
		public   virtual  object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 932230070:
				{
					return this.Time;
				}
				
				
				case 421428954:
				{
					return this.IsContinue;
				}
				
				
				case 1524777544:
				{
					return this.State;
				}
				
				
				default:
				{
					return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Being virtual, an override can push further names after these six.
		/// </summary>
		public   virtual  void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("Time");
			baseArr.push("IsContinue");
			baseArr.push("State");
			baseArr.push("_time");
			baseArr.push("_isContinue");
			baseArr.push("_state");
		}
		
	}
}
