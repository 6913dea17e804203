/*
 * Completion callback for adding a table subzone. It ignores the updated table zone it receives
 * and resolves addSubzoneDeferred true.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_223__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_223__Fun(global::logic.Deferred<bool> addSubzoneDeferred) : base(1, 0)
	{
		this.addSubzoneDeferred = addSubzoneDeferred;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone tableZone2 = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// Resolves true without looking at the received zone, even if it is null.
		this.addSubzoneDeferred.resolve(true);
		return default(object);
	}
	
	
	public global::logic.Deferred<bool> addSubzoneDeferred;
	
}


} // end namespace durak
} // end namespace gameLogic
