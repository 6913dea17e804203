/*
 * Reports each collected finished player to the model and waits for all of the reports. The shared
 * promises list is cleared first, so only these PlayerFinishedGameAsync calls are awaited.
 * Promise.all then hands off to the 245 step with reason and deferred.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_SetGameEndedAsync_238__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_238__Fun(string[] reason, List<Promise<bool>> promises, List<FinishedPlayerInfo> lastPlayers, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.reason = reason;
			this.promises = promises;
			this.lastPlayers = lastPlayers;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			bool _ = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			this.promises.Clear();
			{
				int i = 0;
				// Count is read once before the loop, so entries added to lastPlayers during the
				// loop are not reported.
				int l = this.lastPlayers.Count;
				while (i < l) {
					int i1 = i++;
					global::logic.Promise<bool> promise = this._gthis._model.PlayerFinishedGameAsync(this.lastPlayers.Get(i1));
					this.promises.Add(promise);
				}
			}

			global::logic.Promise<object>.all<bool>(this.promises).then<object>(new EndGameHelper_SetGameEndedAsync_245__Fun(this.reason, this.deferred, this._gthis));
			return null;
		}
		public string[] reason;
		public List<Promise<bool>> promises;
		public List<FinishedPlayerInfo> lastPlayers;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
