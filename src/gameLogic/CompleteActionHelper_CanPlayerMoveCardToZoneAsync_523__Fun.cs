/*
 * Callback that takes a single boolean answer and passes it into the stored deferred, so whoever
 * waits on that deferred's promise learns whether the player can transfer.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_CanPlayerMoveCardToZoneAsync_523__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_CanPlayerMoveCardToZoneAsync_523__Fun(global::logic.Deferred<bool> deferredCanPlayerTransfer) : base(1, 0)
	{
		this.deferredCanPlayerTransfer = deferredCanPlayerTransfer;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		// The value comes from the object slot. When that slot holds Runtime.undefined, it comes
		// from the numeric slot converted to bool instead.
		bool canPlayerTransfer = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		this.deferredCanPlayerTransfer.resolve(canPlayerTransfer);
		// The returned true is fixed; callers get the answer only through
		// deferredCanPlayerTransfer.
		return true;
	}
	
	
	public global::logic.Deferred<bool> deferredCanPlayerTransfer;
	
}


} // end namespace durak
} // end namespace gameLogic
