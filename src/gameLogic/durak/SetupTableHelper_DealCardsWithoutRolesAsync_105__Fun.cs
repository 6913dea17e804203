namespace gameLogic.durak{
	public class SetupTableHelper_DealCardsWithoutRolesAsync_105__Fun : haxe.lang.Function{
		public SetupTableHelper_DealCardsWithoutRolesAsync_105__Fun(logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// The hands arrive in the order of the players list, which the deal relies on to map a
			// card index to a hand.
			global::haxe.root.Array<object> playersZones = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) ((object) (__fn_float1)) )))) ) : ( ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) (__fn_dyn1) )))) ));
			this._gthis._main.GetZoneAsync("Deck").then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_DealCardsWithoutRolesAsync_107__Fun(playersZones, deferred, _gthis)) ));
			return true;
		}
		
	}
}
