using haxe.lang;
using haxe.root;
using logic;
using model;

namespace gameLogic.durak {
	/// <summary>
	/// Works out the prize of each of the last two finishers, whose prize the state change left
	/// out, and collects their finish records.
	/// </summary>
	public class EndGameHelper_SetGameEndedAsync_208__Fun : Function {
		public EndGameHelper_SetGameEndedAsync_208__Fun(string[] reason, List<Player> players, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.reason = reason;
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			string bet = __fn_dyn1 == Runtime.undefined ? Runtime.toString(((object) (__fn_float1))) : Runtime.toString(__fn_dyn1);
			// A bet that is missing or not a number counts as 0.
			Null<int> betValue = Std.parseInt(bet);
			int value = betValue.hasValue ? betValue.value : 0;
			bool haveLeaver = false;
			ListIterator<Player> to = this.players.iterator();
			while (to.hasNext()) {
				if (string.Equals(to.next().State, StateType.Leave)) {
					haveLeaver = true;
				}
			}

			List<FinishedPlayerInfo> lastPlayers = new List<FinishedPlayerInfo>();
			List<Promise<bool>> promises = new List<Promise<bool>>();
			List<FinishedPlayerInfo> finishedPlayers = this._gthis._main.FinishedPlayers;
			// Places up to the initial count minus two got their prize when they finished; the
			// last two places are settled here. With two players that is both of them.
			int i = finishedPlayers.Count - 2;
			if (i < 0) {
				i = 0;
			}

			while (i < finishedPlayers.Count) {
				FinishedPlayerInfo finishedPlayer = finishedPlayers.Get(i++);
				promises.Add(this._gthis._endGameHandler.CalculatePrize(finishedPlayer, value, string.Equals(this.reason[0], "Deuce"), this._gthis._main._initialPlayersCount, haveLeaver, new Null<bool>(this._gthis._model.IsNoPrizeCalculation, true)).then<bool>(new EndGameHelper_SetGameEndedAsync_229__Fun(lastPlayers)));
			}

			global::logic.Promise<object>.all<bool>(promises).then<object>(new EndGameHelper_SetGameEndedAsync_234__Fun(this.reason, promises, lastPlayers, this.deferred, this._gthis));
			return null;
		}

		public string[] reason;
		public List<Player> players;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
