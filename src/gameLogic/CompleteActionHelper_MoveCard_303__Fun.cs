/*
 * Runs after the player-state update. It discards the reported value, fetches the Table zone, and
 * passes it with the stored players, player, deferred, action and helper to the _305 callback,
 * which continues the round-end checks.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_303__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_303__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		// set is read from the argument but never used. The sequence continues whether it is true
		// or false.
		bool set = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// The Table zone is fetched again at this point rather than taken from an earlier step.
		this._gthis._main.GetZoneAsync("Table").then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_305__Fun(this.players, this.player, this.deferred, this.actionDescription, this._gthis)) )) ));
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
