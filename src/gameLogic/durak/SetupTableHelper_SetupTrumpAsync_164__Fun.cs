/*
 * Runs after the deck-to-Trump move: records the "Suit" of the first element of trumpZone as game
 * data "Trump" and resolves the deferred with true. The move's boolean result is converted but not
 * checked. The card is read from the same trumpZone object that was handed to the move.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_SetupTrumpAsync_164__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupTrumpAsync_164__Fun(model.Zone trumpZone, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.trumpZone = trumpZone;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public model.Zone trumpZone;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			bool moved = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)));
			// The card now lying in the Trump zone names the trump suit for the whole game.
			this._gthis._model.AddGameData("Trump", trumpZone.Elements.Get(0).Parameters.Get("Suit"), this._gthis._main.GameId);
			deferred.resolve(true);
			return true;
		}
		
	}
}
