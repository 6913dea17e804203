/*
 * Runs after the loser's state is set to Ended. It rewrites the shared reason slot to the player's
 * name followed by " lost", then resolves setStateDeferred. The text is written before the
 * resolve, so the next step reads the new reason.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_SetGameEndedAsync_198__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_198__Fun(Deferred<bool> setStateDeferred, string[] reason, Player player) : base(1, 0) {
			this.setStateDeferred = setStateDeferred;
			this.reason = reason;
			this.player = player;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool _1 = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this.reason[0] = Runtime.concat(this.player.Name, " lost");
			this.setStateDeferred.resolve(true);
			return null;
		}
		public Deferred<bool> setStateDeferred;
		public string[] reason;
		public Player player;
	}
}
