/*
 * Step of IsGameEndedAsync for a defending last player. It receives that player's hand zone,
 * fetches the game's "Trump" data, then hands table zone, players, hand, player and deferred to
 * the 112 step. That step decides whether the defender can still beat the table.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_IsGameEndedAsync_110__Fun : Function {
		public EndGameHelper_IsGameEndedAsync_110__Fun(Zone tableZone, List<Player> players, Player lastPlayer, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.tableZone = tableZone;
			this.players = players;
			this.lastPlayer = lastPlayer;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			Zone lastPlayerZone = __fn_dyn1 == Runtime.undefined ? ((Zone) ((object) (__fn_float1))) : ((Zone) (__fn_dyn1));
			// The trump value arrives as the next step's argument, where it is read as a string
			// suit.
			this._gthis._model.GetGameDataAsync("Trump", this._gthis._main.GameId).then<bool>(new EndGameHelper_IsGameEndedAsync_112__Fun(this.tableZone, this.players, lastPlayerZone, this.lastPlayer, this.deferred, this._gthis));
			return true;
		}
		public Zone tableZone;
		public List<Player> players;
		public Player lastPlayer;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
