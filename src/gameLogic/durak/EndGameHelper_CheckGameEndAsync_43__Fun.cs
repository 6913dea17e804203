/*
 * Passes the IsGameEndedAsync result straight to the CheckGameEndAsync deferred, so false means
 * the game goes on.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_CheckGameEndAsync_43__Fun : Function {
		public EndGameHelper_CheckGameEndAsync_43__Fun(Deferred<bool> deferred) : base(1, 0) {
			this.deferred = deferred;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool result = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this.deferred.resolve(result);
			return true;
		}
		public Deferred<bool> deferred;
	}
}
