/*
 * Resolves IsGameEndedAsync with true after SetGameEndedAsync has run for the defending last
 * player, whatever boolean it returned.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_IsGameEndedAsync_139__Fun : Function {
		public EndGameHelper_IsGameEndedAsync_139__Fun(Deferred<bool> deferred) : base(1, 0) {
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
