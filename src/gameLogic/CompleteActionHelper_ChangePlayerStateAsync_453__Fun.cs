/*
 * Second step of the player-state sequence. It receives the Table zone, requests the Trash zone,
 * and passes both zones, with players, deferred and helper, to the _455 callback.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_ChangePlayerStateAsync_453__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_ChangePlayerStateAsync_453__Fun(global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.deferred = deferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone tableZone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// The Trash lookup starts even when tableZone is null, so the later checks get whatever
		// the Table lookup returned.
		this._gthis._main.GetZoneAsync("Trash").then<bool>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_ChangePlayerStateAsync_455__Fun(tableZone, this.players, this.deferred, this._gthis)) )) ));
		// Reports whether the Table zone was found. This return value does not stop the sequence.
		return ( default(global::model.Zone) != tableZone );
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
