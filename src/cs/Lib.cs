/*
 * Switches the current thread to a copy of its own culture whose number format uses "." as the
 * decimal separator. Before the change it saves that culture's original separator in the static
 * decimalSeparator field, so other code can still read the local symbol.
 */
namespace cs {

	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.IO;

	using global::System.Threading;
	using global::System.Globalization;

	/**
		Haxe/C# specific helpers
	**/
	public class Lib : global::haxe.lang.HxObject {
		
		public Lib(global::haxe.lang.EmptyObject empty) {
		}
		
		
		public Lib() {
			cs.Lib.__hx_ctor_cs_Lib(this);
		}
		
		
		public static   void __hx_ctor_cs_Lib(cs.Lib __hx_this) {
		}
		
		
		public static string decimalSeparator;
		
		public static   void applyCultureChanges() {
			System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name, true);
			cs.Lib.decimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
			// Assigning CurrentCulture affects only the calling thread.
			culture.NumberFormat.NumberDecimalSeparator = ".";
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
		}
		
		
	}
}
