namespace gameLogic.durak{
	public class SetupTableHelper_SetupTrumpAsync_149__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupTrumpAsync_149__Fun(logic.List<model.Player> players, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone deckZone = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			// With every card dealt, the trump is the suit of the last card in the last player's
			// hand. Otherwise the top card of the deck is turned up into the Trump zone and names
			// the trump.
			if (( deckZone.Elements.Count == 0 )){
				model.Player player = players.Get(( players.Count - 1 ));
				this._gthis._main.GetZoneAsync(player.Zones.Get("Hand")).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupTrumpAsync_153__Fun(deferred, _gthis)) ));
			}
			else {
				this._gthis._main.GetZoneAsync("Trump").then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupTrumpAsync_162__Fun(deckZone, deferred, _gthis)) ));
			}
			return true;
		}
		
	}
}
