/*
 * Callback that gets the trump suit and starts a search of the players' hands for the lowest
 * trump, resolving the deferred with its holder. An empty players list resolves null at once and
 * returns false. Otherwise it creates the shared search state and one 268 callback and stores that
 * callback on _gthis, so every later step chains the same instance. It then requests the first
 * player's hand.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_FindPlayerWithTheLessTrumpAsync_258__Fun : haxe.lang.Function{
		public SetupTableHelper_FindPlayerWithTheLessTrumpAsync_258__Fun(logic.List<model.Player> players, logic.Deferred<model.Player> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public logic.Deferred<model.Player> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			string trumpSuit = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toString(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toString(__fn_dyn1)));
			if (( players.Count == 0 )){
				deferred.resolve(null);
				return false;
			}
			// One-element arrays let the chained callback share the search state. The hands are
			// read one at a time, in seat order, through the same callback.
			model.Player[] foundPlayer = new model.Player[]{null};
			model.Element[] lowestCard = new model.Element[]{null};
			int[] currentPlayer = new int[]{0};
			this._gthis._getZoneCallback = new gameLogic.durak.SetupTableHelper_FindPlayerWithTheLessTrumpAsync_268__Fun(trumpSuit, foundPlayer, lowestCard, currentPlayer, players, deferred, _gthis);
			this._gthis._model.GetZoneByNameAsync(players.Get(currentPlayer[0]).Zones.Get("Hand"), this._gthis._main.GameId).then<bool>(this._gthis._getZoneCallback);
			return true;
		}
		
	}
}
