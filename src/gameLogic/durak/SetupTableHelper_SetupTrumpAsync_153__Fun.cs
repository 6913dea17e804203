/*
 * Used when the deck is empty: reads the last card of the fetched hand zone and stores its "Suit"
 * parameter as game data "Trump" for the current game id. It resolves the deferred with true right
 * after the AddGameData call.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_SetupTrumpAsync_153__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupTrumpAsync_153__Fun(logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			model.Zone handZone = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Zone) ((object) (__fn_float1)) )) : (( (model.Zone) (__fn_dyn1) )));
			model.Element trump = handZone.Elements.Get(( handZone.Elements.Count - 1 ));
			this._gthis._model.AddGameData("Trump", trump.Parameters.Get("Suit"), this._gthis._main.GameId);
			deferred.resolve(true);
			return true;
		}
		
	}
}
