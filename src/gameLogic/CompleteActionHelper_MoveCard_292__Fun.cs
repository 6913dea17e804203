/*
 * Finishes the Pass change. Once SetPlayerStateAsync completes, it resolves playerEndedDeferred
 * true and ignores the reported result.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_292__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_292__Fun(global::logic.Deferred<bool> playerEndedDeferred) : base(1, 0)
	{
		this.playerEndedDeferred = playerEndedDeferred;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool changeState = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// Unlike the Ended path, this path does not touch IsEndedInCurrentRound.
		this.playerEndedDeferred.resolve(true);
		return default(object);
	}
	
	
	public global::logic.Deferred<bool> playerEndedDeferred;
	
}


} // end namespace durak
} // end namespace gameLogic
