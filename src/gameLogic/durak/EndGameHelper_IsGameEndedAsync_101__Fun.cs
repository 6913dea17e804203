/*
 * Resolves IsGameEndedAsync with true after ending the game for an attacking or throwing-up last
 * player, even if SetGameEndedAsync itself returned false.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_IsGameEndedAsync_101__Fun : Function {
		public EndGameHelper_IsGameEndedAsync_101__Fun(Deferred<bool> deferred) : base(1, 0) {
			this.deferred = deferred;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool _ = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this.deferred.resolve(true);
			return true;
		}
		public Deferred<bool> deferred;
	}
}
