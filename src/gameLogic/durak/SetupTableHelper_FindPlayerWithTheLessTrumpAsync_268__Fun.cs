/*
 * One step of the lowest-trump search: it scans a fetched hand, then either requests the next
 * player's hand with the callback stored on _gthis or resolves the deferred. The one-element
 * arrays are shared with the 258 callback and carry the best card, its holder and the index of the
 * player being read. Hands are read strictly one after another.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_FindPlayerWithTheLessTrumpAsync_268__Fun : haxe.lang.Function{
		public SetupTableHelper_FindPlayerWithTheLessTrumpAsync_268__Fun(string trumpSuit, model.Player[] foundPlayer, model.Element[] lowestCard, int[] currentPlayer, logic.List<model.Player> players, logic.Deferred<model.Player> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.trumpSuit = trumpSuit;
			this.foundPlayer = foundPlayer;
			this.lowestCard = lowestCard;
			this.currentPlayer = currentPlayer;
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public string trumpSuit;
		
		public model.Player[] foundPlayer;
		
		public model.Element[] lowestCard;
		
		public int[] currentPlayer;
		
		public logic.List<model.Player> players;
		
		public logic.Deferred<model.Player> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone playerHandZone = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			{
				logic.ListIterator<model.Element> _g = playerHandZone.Elements.iterator();
				while (_g.hasNext()){
					model.Element element = _g.next();
					if (global::System.String.Equals(element.Parameters.Get("Suit"), trumpSuit)){
						// CompareCardsByValue gives -1 when the kept card ranks higher, so the new
						// card is the lower trump.
						if (( ( lowestCard[0] == null ) || ( this._gthis._main.CompareCardsByValue(lowestCard[0], element) == -1 ) )){
							lowestCard[0] = element;
							foundPlayer[0] = players.Get(currentPlayer[0]);
						}
					}
				}
			}
			currentPlayer[0]++;
			if (( currentPlayer[0] >= players.Count )){
				// Nobody holds a trump: a random player starts.
				if (( foundPlayer[0] == null )){
					foundPlayer[0] = players.Get(logic.Random.Next(0, players.Count));
				}
				deferred.resolve(foundPlayer[0]);
			}
			else {
				this._gthis._model.GetZoneByNameAsync(players.Get(currentPlayer[0]).Zones.Get("Hand"), this._gthis._main.GameId).then<bool>(this._gthis._getZoneCallback);
			}
			return true;
		}
		
	}
}
