using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	/// <summary>
	/// Once the loser's state is stored, reads the bet so the last finishers' prizes can be
	/// worked out.
	/// </summary>
	public class EndGameHelper_SetGameEndedAsync_206__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_206__Fun(string[] reason, List<Player> players, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.reason = reason;
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool _ = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this._gthis._model.GetGameDataAsync("Bet", this._gthis._main.GameId).then<object>(new EndGameHelper_SetGameEndedAsync_208__Fun(this.reason, this.players, this.deferred, this._gthis));
			return null;
		}

		public string[] reason;
		public List<Player> players;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
