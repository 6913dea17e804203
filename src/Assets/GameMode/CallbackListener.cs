/*
 * Adapts a typed C# Action into a one-argument Haxe function that invokes it and returns the
 * argument.
 */
using System;

namespace Assets.GameMode {
	public class CallbackListener<T> : haxe.lang.Function {
		private Action<T> _callback;

		public CallbackListener(Action<T> callback) : base(1, 0) {
			this._callback = callback;
		}

		public override object __hx_invoke1_o(double fnFloat1, object fnDyn1) {
			// An undefined fnDyn1 means the argument came in the numeric slot, so fnFloat1 is
			// boxed and cast instead.
			T o = (T) (fnDyn1 == haxe.lang.Runtime.undefined ? fnFloat1 : fnDyn1);
			_callback(o);
			return o;
		}
	}
}
