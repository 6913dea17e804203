/*
 * Adds each FinishedPlayerInfo it is called with to the shared lastPlayers list. It runs once per
 * item, so the list grows by one entry per call, in call order.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_SetGameEndedAsync_229__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_229__Fun(List<FinishedPlayerInfo> lastPlayers) : base(1, 0) {
			this.lastPlayers = lastPlayers;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			FinishedPlayerInfo playerData = __fn_dyn1 == Runtime.undefined ? ((FinishedPlayerInfo) ((object) (__fn_float1))) : ((FinishedPlayerInfo) (__fn_dyn1));
			this.lastPlayers.Add(playerData);
			return true;
		}
		public List<FinishedPlayerInfo> lastPlayers;
	}
}
