/*
 * Second step of CheckGameEndAsync, run once players and table zone are loaded. If everyone has
 * ended, it ends the game with no loser; otherwise it asks IsGameEndedAsync about the last player
 * in game. Each branch forwards its outcome to the shared deferred through the 34 or 43 step.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_CheckGameEndAsync_30__Fun : Function {
		public EndGameHelper_CheckGameEndAsync_30__Fun(List<Player> players, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			Zone tableZone = __fn_dyn1 == Runtime.undefined ? ((Zone) ((object) (__fn_float1))) : ((Zone) (__fn_dyn1));
			if (this._gthis.IsAllPlayersEnded(this.players)) {
				// Passing null as the loser leaves the reason at its default text.
				this._gthis.SetGameEndedAsync(null, this.players).then<bool>(new EndGameHelper_CheckGameEndAsync_34__Fun(this.deferred));
			} else {
				this._gthis.IsGameEndedAsync(tableZone, this.players).then<bool>(new EndGameHelper_CheckGameEndAsync_43__Fun(this.deferred));
			}

			return true;
		}
		public List<Player> players;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
