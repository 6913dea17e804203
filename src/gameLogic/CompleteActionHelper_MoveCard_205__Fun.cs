/*
 * Step of the card-move sequence that decides whether to consider adding a table subzone. It
 * resolves addSubzoneDeferred false when the previous step reported failure or when deferred is
 * already resolved. Otherwise it fetches the Table zone and continues in the _213 callback with
 * the players, the acting player and the action.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_205__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_205__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::logic.Deferred<bool> addSubzoneDeferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.deferred = deferred;
		this.addSubzoneDeferred = addSubzoneDeferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool set = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// Either condition is enough to skip. For example, set is true but another path already
		// resolved deferred: addSubzoneDeferred is still resolved false, so whatever waits on it
		// does not hang.
		if ((! (set) || this.deferred.isResolved() )) {
			this.addSubzoneDeferred.resolve(false);
		}
		 else {
			// deferred is not passed on. From here on, only addSubzoneDeferred carries the
			// outcome.
			this._gthis._main.GetZoneAsync("Table").then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_213__Fun(this.players, this.player, this.addSubzoneDeferred, this.actionDescription, this._gthis)) )) ));
		}
		
		
		return default(object);
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::logic.Deferred<bool> addSubzoneDeferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
