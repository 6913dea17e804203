/*
 * Last link of the CheckGameEndAsync promise. It sets the helper's _main reference to null and
 * passes the end-check result to the caller unchanged.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_CheckGameEndAsync_57__Fun : Function {
		public EndGameHelper_CheckGameEndAsync_57__Fun(EndGameHelper _gthis) : base(1, 0) {
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool result = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this._gthis._main = null;
			return result;
		}
		public EndGameHelper _gthis;
	}
}
