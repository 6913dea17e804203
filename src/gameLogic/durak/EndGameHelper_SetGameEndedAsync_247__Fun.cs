/*
 * Final step of SetGameEndedAsync. Once EndGameAsync settles, it empties the facade's
 * FinishedPlayers, which were just sent, and resolves the outer deferred with true.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_SetGameEndedAsync_247__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_247__Fun(Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool _1 = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this._gthis._main.FinishedPlayers.Clear();
			this.deferred.resolve(true);
			return null;
		}
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
