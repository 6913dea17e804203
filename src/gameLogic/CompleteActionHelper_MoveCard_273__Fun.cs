/*
 * After the Deck zone arrives, it fetches the Trump zone and passes both zones, with the stored
 * state, to the _275 callback. The two lookups run one after the other because each starts only
 * inside the previous one's callback.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_273__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_273__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		// deckZone is passed on unchecked. A null value reaches the _279 callback, which reads
		// IsEmpty on it.
		global::model.Zone deckZone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// Deck and Trump both go through _model.GetZoneByNameAsync with the game id from _main,
		// whereas Hand and Table are fetched through _main.GetZoneAsync.
		this._gthis._model.GetZoneByNameAsync("Trump", this._gthis._main.GameId).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_275__Fun(this.players, this.player, this.deferred, deckZone, this.actionDescription, this._gthis)) )) ));
		return default(object);
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
