/*
 * Step of the card-move sequence that starts the end-of-move checks. When the previous step
 * succeeded and deferred is still open, it fetches the Deck zone for the current game by name and
 * continues in the _273 callback.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_266__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_266__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool set = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// Returns without resolving deferred. The end-of-move checks stop here when set is false
		// or when deferred was already resolved.
		if ((! (set) || this.deferred.isResolved() )) {
			return default(object);
		}
		// Deck is fetched first. Trump and the player's hand follow in later callbacks, each
		// started only after the previous lookup finishes.
		this._gthis._model.GetZoneByNameAsync("Deck", this._gthis._main.GameId).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_273__Fun(this.players, this.player, this.deferred, this.actionDescription, this._gthis)) )) ));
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
