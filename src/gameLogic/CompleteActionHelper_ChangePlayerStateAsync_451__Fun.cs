/*
 * First step of the player-state sequence, run when a round-start result array arrives. It does
 * not look inside that array. It only starts the lookups by fetching the zone named Table, and the
 * _453 callback carries on with the same players, deferred and helper.
 */
namespace gameLogic { namespace durak {
using System;
public class CompleteActionHelper_ChangePlayerStateAsync_451__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_ChangePlayerStateAsync_451__Fun(global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.deferred = deferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		// roundStartResult is cast to Array<bool> but never read afterwards. Only its arrival
		// triggers the next step.
		global::haxe.root.Array<bool> roundStartResult = ((global::haxe.root.Array<bool>) (object) global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((object) (__fn_float1)) : __fn_dyn1))) )) ;
		this._gthis._main.GetZoneAsync("Table").then<bool>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_ChangePlayerStateAsync_453__Fun(this.players, this.deferred, this._gthis)) )) ));
		// The returned true does not depend on the array. The real outcome arrives later through
		// deferred.
		return true;
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
