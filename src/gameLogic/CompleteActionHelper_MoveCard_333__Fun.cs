/*
 * Records the take-all result for a card move. When the check is true, it sets DefenderTakesAll
 * and marks the round ended; in every case it then resolves deferred true.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_333__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_333__Fun(global::logic.Deferred<bool> deferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.deferred = deferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool isDefenderTakesCards = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// When the check is false, the helper's round-end fields keep whatever values they already
		// had.
		if (isDefenderTakesCards) {
			this._gthis._endRoundReason = global::gameLogic.durak.RoundEndedReason.DefenderTakesAll;
			this._gthis._isRoundEnded = true;
		}
		
		// Resolved true whether or not the round ended. The helper's fields hold the actual
		// outcome.
		this.deferred.resolve(true);
		return default(object);
	}
	
	
	public global::logic.Deferred<bool> deferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
