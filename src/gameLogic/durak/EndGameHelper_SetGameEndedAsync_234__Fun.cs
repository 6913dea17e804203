/*
 * Runs once every prize promise of the last finishers has settled. It hands the whole
 * FinishedPlayers list, not only the last two, to ImproveStatisticsAsync. It then passes every
 * captured value on to the next step.
 */
using haxe.lang;
using haxe.root;
using logic;
using model;

namespace gameLogic.durak {
	/// <summary>
	/// Once every last finisher's prize is known, updates the statistics of all finished players.
	/// </summary>
	public class EndGameHelper_SetGameEndedAsync_234__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_234__Fun(string[] reason, List<Promise<bool>> promises, List<FinishedPlayerInfo> lastPlayers, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.reason = reason;
			this.promises = promises;
			this.lastPlayers = lastPlayers;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			Array<bool> results = __fn_dyn1 == Runtime.undefined ? ((Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((Array) ((object) (__fn_float1)))))) : ((Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((Array) (__fn_dyn1)))));
			// IsNoPrizeCalculation is wrapped as a set Null<bool> with the same expression used in
			// the earlier CalculatePrize calls, so both steps see the same setting.
			this._gthis._endGameHandler.ImproveStatisticsAsync(this._gthis._main.FinishedPlayers, new Null<bool>(this._gthis._model.IsNoPrizeCalculation, true)).then<object>(new EndGameHelper_SetGameEndedAsync_238__Fun(this.reason, this.promises, this.lastPlayers, this.deferred, this._gthis));
			return null;
		}

		public string[] reason;
		public List<Promise<bool>> promises;
		public List<FinishedPlayerInfo> lastPlayers;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
