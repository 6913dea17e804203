using System;
using haxe.lang;
namespace gameLogic.eventArgs{
	/// <summary>
	/// PlayerFinishedGameEventArgs
	/// </summary>
	public sealed class PlayerFinishedGameEventArgs : global::logic.EventArgs, IHxObject
	{
		/// <summary>
		/// Leaves every field at its default: a null record, 0 and 0.0.
		/// </summary>
		public    PlayerFinishedGameEventArgs(EmptyObject empty)
		{
		}
		
		
		/// <summary>
		/// The chips argument is optional. With no value it becomes 0.0, so a call with
		/// additionalChips 5 and no chips stores 5 and 0.0. A value of 120.5 is kept as 120.5.
		/// </summary>
		public  PlayerFinishedGameEventArgs(global::model.FinishedPlayerInfo finishedPlayer, int additionalChips, Null<double> chips)
		{
			double chips1 = ( ( ! (chips.hasValue) ) ? (((double) (0) )) : (((double) (chips.value) )) );
			this._finishedPlayer = finishedPlayer;
			this._additionalChips = additionalChips;
			this._chips = chips1;
		}
		
		
		protected   global::model.FinishedPlayerInfo _finishedPlayer;
		
		/// <summary>
		/// This field is an int while _chips is a double, which is why the double paths below cast
		/// between them.
		/// </summary>
		protected   int _additionalChips;
		
		protected   double _chips;
		
		public   double Chips
		{
			get
			{
				return this._get_Chips();
			}
			
		}
		
		
		public   int AdditionalChips
		{
			get
			{
				return this._get_AdditionalChips();
			}
			
		}
		
		
		public   global::model.FinishedPlayerInfo FinishedPlayer
		{
			get
			{
				return this._get_FinishedPlayer();
			}
			
		}
		
		
		private  global::model.FinishedPlayerInfo _get_FinishedPlayer()
		{
			return this._finishedPlayer;
		}
		
		
		private  int _get_AdditionalChips()
		{
			return this._additionalChips;
		}
		
		
		private  double _get_Chips()
		{
			return this._chips;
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
		/// Chips takes the double unchanged. AdditionalChips is cast with truncation toward zero,
		/// so 3.7 stores 3 and -2.9 stores -2, yet the untruncated value is what gets returned.
		/// </summary>
		public   double __hx_setField_f(string field, int hash, double value, bool handleProperties)
		{
			switch (hash)
			{
				case 1101067368:
				{
					this._chips = value;
					
					return value;
				}
				
				
				case 929153345:
				{
					this._additionalChips = ((int) (value) );
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField_f(field, hash, value);
				}
				
			}
			
		}
		
		
		public   object __hx_setField(string field, int hash, object value, bool handleProperties)
		{
			switch (hash)
			{
				case 1101067368:
				{
					this._chips = global::haxe.lang.Runtime.toDouble(value);
					
					return value;
				}
				
				
				case 929153345:
				{
					this._additionalChips = global::haxe.lang.Runtime.toInt(value);
					
					return value;
				}
				
				
				case 1627086098:
				{
					this._finishedPlayer = ((global::model.FinishedPlayerInfo) (value) );
					
					return value;
				}
				
				
				default:
				{
					return this.__hx_lookupSetField(field, hash, value);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// AdditionalChips and _additionalChips are boxed as int here, so dynamic readers receive
		/// an integer, not a double.
		/// </summary>
		public   object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
		{
			switch (hash)
			{
				case 479230302:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_Chips", 479230302)) );
				}
				
				
				case 1491541255:
				{
					return this.Chips;
				}
				
				
				case 941184439:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_AdditionalChips", 941184439)) );
				}
				
				
				case 755926688:
				{
					return ((int) (this.AdditionalChips) );
				}
				
				
				case 1569360220:
				{
					return ((global::haxe.lang.Function) (new global::haxe.lang.Closure(this, "get_FinishedPlayer", 1569360220)) );
				}
				
				
				case 1106290835:
				{
					return this.FinishedPlayer;
				}
				
				
				case 1101067368:
				{
					return this._chips;
				}
				
				
				case 929153345:
				{
					return ((int) (this._additionalChips) );
				}
				
				
				case 1627086098:
				{
					return this._finishedPlayer;
				}
				
				
				default:
				{
					return this.__hx_lookupField(field, hash, throwErrors, isCheck);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Only the two numeric members have double read paths. FinishedPlayer and unknown names go
		/// to __hx_lookupField_f, which throws or returns 0.0 depending on throwErrors.
		/// </summary>
		public   double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties)
		{
			switch (hash)
			{
				case 1491541255:
				{
					return this.Chips;
				}
				
				
				case 755926688:
				{
					return ((double) (this.AdditionalChips) );
				}
				
				
				case 1101067368:
				{
					return this._chips;
				}
				
				
				case 929153345:
				{
					return ((double) (this._additionalChips) );
				}
				
				
				default:
				{
					return this.__hx_lookupField_f(field, hash, throwErrors);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Getter hashes return the value directly without using dynargs. Other names resolve a
		/// Function through __hx_getField with throwErrors true and call it.
		/// </summary>
		public   object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
		{
			switch (hash)
			{
				case 479230302:
				{
					return this.Chips;
				}
				
				
				case 941184439:
				{
					return this.AdditionalChips;
				}
				
				
				case 1569360220:
				{
					return this.FinishedPlayer;
				}
				
				
				default:
				{
					return ((global::haxe.lang.Function) (this.__hx_getField(field, hash, true, false, false)) ).__hx_invokeDynamic(dynargs);
				}
				
			}
			
		}
		
		
		/// <summary>
		/// Pushes the three property names, then the three backing-field names.
		/// </summary>
		public   void __hx_getFields(global::haxe.root.Array<object> baseArr)
		{
			baseArr.push("Chips");
			baseArr.push("AdditionalChips");
			baseArr.push("FinishedPlayer");
			baseArr.push("_chips");
			baseArr.push("_additionalChips");
			baseArr.push("_finishedPlayer");
		}
		
	}
}
