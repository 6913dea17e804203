/*
 * Continues the trump step for one player once the trump suit is known. It loads that player's
 * hand zone and the deck together, then passes the suit on to the next step along with the same
 * deferred and helper.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_CheatTrumpCardForUltraLoser_391__Fun : haxe.lang.Function{
		public SetupTableHelper_CheatTrumpCardForUltraLoser_391__Fun(model.Player player, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.player = player;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public model.Player player;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// The suit arrives either in the dynamic argument or, when that is undefined, in the
			// float slot. Either way it is converted to a string.
			string trumpSuit = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toString(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toString(__fn_dyn1)));
			// The player's hand and the deck are needed together: a trump comes out of the deck
			// into the hand.
			logic.Promise<object>.all<model.Zone>(new logic.List<logic.Promise<model.Zone>>(){this._gthis._main.GetZoneAsync(player.Zones.Get("Hand")), this._gthis._main.GetZoneAsync("Deck")}).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_CheatTrumpCardForUltraLoser_395__Fun(trumpSuit, deferred, _gthis)) ));
			return default(object);
		}
		
	}
}
