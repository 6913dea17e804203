/*
 * Gets the fetched Trump zone and moves the element at index 0, counted from "up", into it from
 * the deck zone captured in the constructor, passing "Game" and the game id along. The deferred is
 * not touched here; the 164 callback resolves it after the move.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_SetupTrumpAsync_162__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupTrumpAsync_162__Fun(model.Zone deckZone, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.deckZone = deckZone;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public model.Zone deckZone;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone trumpZone = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			// "up" with index 0 is the top card of the deck.
			this._gthis._model.MoveElementByIndexAsync(deckZone, trumpZone, "up", 0, "Game", this._gthis._main.GameId).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupTrumpAsync_164__Fun(trumpZone, deferred, _gthis)) ));
			return true;
		}
		
	}
}
