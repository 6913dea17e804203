/*
 * Finishes the Ended change. Once SetPlayerStateAsync completes, it marks the player as ended in
 * the current round and resolves playerEndedDeferred true.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_283__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_283__Fun(global::logic.Deferred<bool> playerEndedDeferred, global::model.Player player) : base(1, 0)
	{
		this.playerEndedDeferred = playerEndedDeferred;
		this.player = player;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool changeState = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// The flag is set whatever changeState reports, and before the deferred resolves, so the
		// following step already sees it.
		this.player.IsEndedInCurrentRound = true;
		this.playerEndedDeferred.resolve(true);
		return default(object);
	}
	
	
	public global::logic.Deferred<bool> playerEndedDeferred;
	
	public global::model.Player player;
	
}


} // end namespace durak
} // end namespace gameLogic
