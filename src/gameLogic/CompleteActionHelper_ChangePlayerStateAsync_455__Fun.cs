/*
 * Third step of the player-state sequence. With both Table and Trash zones available, it asks the
 * helper asynchronously whether the defender takes all cards. It then passes that answer, with
 * both zones, to the _457 callback, which records whether the round ended.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_ChangePlayerStateAsync_455__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_ChangePlayerStateAsync_455__Fun(global::model.Zone tableZone, global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.tableZone = tableZone;
		this.players = players;
		this.deferred = deferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone trashZone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// The Table zone comes from this object's stored field and the Trash zone from the
		// argument. Both are passed on so the next step can also run the beat-off check.
		this._gthis.IsDefenderTakesAllCardsAsync(this.players, this.tableZone, trashZone).then<bool>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_ChangePlayerStateAsync_457__Fun(trashZone, this.tableZone, this.players, this.deferred, this._gthis)) )) ));
		// Reports whether the Trash zone was found. The sequence continues either way.
		return ( default(global::model.Zone) != trashZone );
	}
	
	
	public global::model.Zone tableZone;
	
	public global::logic.List<global::model.Player> players;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
