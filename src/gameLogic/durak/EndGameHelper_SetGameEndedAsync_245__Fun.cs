/*
 * After every finished-player report settles, ends the game in the model with the current reason
 * text, the game id and the facade's FinishedPlayers, then continues to the 247 step.
 */
using haxe.lang;
using haxe.root;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_SetGameEndedAsync_245__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_245__Fun(string[] reason, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.reason = reason;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			// The per-player results array is converted but not read.
			Array<bool> results = __fn_dyn1 == Runtime.undefined ? ((Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((Array) ((object) (__fn_float1)))))) : ((Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((Array) (__fn_dyn1)))));
			// reason[0] is read here, after the loser step has had its chance to replace the
			// default text.
			this._gthis._model.EndGameAsync(this.reason[0], this._gthis._main.GameId, this._gthis._main.FinishedPlayers).then<object>(new EndGameHelper_SetGameEndedAsync_247__Fun(this.deferred, this._gthis));
			return null;
		}
		public string[] reason;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
