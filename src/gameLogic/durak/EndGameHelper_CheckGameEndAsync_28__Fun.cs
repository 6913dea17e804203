/*
 * First step of CheckGameEndAsync. It receives all players, requests the "Table" zone from the
 * facade and passes players, deferred and helper to the 30 step. The true it returns is not the
 * check result; that travels through the deferred.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_CheckGameEndAsync_28__Fun : Function {
		public EndGameHelper_CheckGameEndAsync_28__Fun(Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			List<Player> players = __fn_dyn1 == Runtime.undefined ? ((List<Player>) ((object) (__fn_float1))) : ((List<Player>) (__fn_dyn1));
			this._gthis._main.GetZoneAsync("Table").then<bool>(new EndGameHelper_CheckGameEndAsync_30__Fun(players, this.deferred, this._gthis));
			return true;
		}
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
