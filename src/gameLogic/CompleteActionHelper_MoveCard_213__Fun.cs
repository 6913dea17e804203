/*
 * Given the current Table zone, it checks whether the move that was just made was a transfer. It
 * then asks the main object for the most cards allowed on the table in that case, and passes the
 * limit to the _217 callback, which decides whether to add a subzone.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_213__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_213__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> addSubzoneDeferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.addSubzoneDeferred = addSubzoneDeferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone zoneCurrentStep = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// The transfer flag comes from the helper's synchronous check on the player, the table and
		// the action. It is passed below so the limit can depend on it.
		bool isTransfer = this._gthis.CheckIfCardMoveWasATransfer(this.player, zoneCurrentStep, this.actionDescription);
		// The Table zone is passed on as tableZone1. actionDescription is not needed after this
		// point.
		this._gthis._main.GetMaxCardsOnTableAsync(zoneCurrentStep, this.players, isTransfer).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_217__Fun(zoneCurrentStep, this.players, this.player, this.addSubzoneDeferred, this._gthis)) )) ));
		return default(object);
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> addSubzoneDeferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
