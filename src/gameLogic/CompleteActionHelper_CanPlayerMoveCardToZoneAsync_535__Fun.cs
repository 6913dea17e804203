/*
 * Callback in the move-legality sequence that receives whether a card was already transferred. If
 * deferred is already resolved, it stops without doing anything. If a transfer happened, it
 * resolves deferred true. Otherwise it looks up the source zone by name for the current game and
 * hands the same player, deferred, description and helper to the _546 callback for the next check.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_CanPlayerMoveCardToZoneAsync_535__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_CanPlayerMoveCardToZoneAsync_535__Fun(global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool wasTransfered = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// Another path may have resolved the shared deferred first, so the callback returns early
		// and does not resolve it again.
		if (this.deferred.isResolved()) {
			return default(object);
		}
		
		if (wasTransfered) {
			this.deferred.resolve(true);
			return default(object);
		}
		
		// This callback returns null either way. The legality answer arrives only through
		// deferred, once the later checks finish.
		this._gthis._model.GetZoneByNameAsync(this.actionDescription.ZoneFrom, this._gthis._main.GameId).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_CanPlayerMoveCardToZoneAsync_546__Fun(this.player, this.deferred, this.actionDescription, this._gthis)) )) ));
		return default(object);
	}
	
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
