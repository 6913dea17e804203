/*
 * Resolves the check deferred with true once SetGameEndedAsync settles, whatever boolean it
 * produced, because on this path every player has ended.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_CheckGameEndAsync_34__Fun : Function {
		public EndGameHelper_CheckGameEndAsync_34__Fun(Deferred<bool> deferred) : base(1, 0) {
			this.deferred = deferred;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool _1 = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this.deferred.resolve(true);
			return true;
		}
		public Deferred<bool> deferred;
	}
}
