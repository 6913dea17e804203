/*
 * First step of the card-move sequence. Given the destination zone, it decides which zone name the
 * card really goes to and passes that name, with all the stored state, to the _124 callback. If
 * the destination's name equals the requested ZoneTo, the helper looks for the first empty table
 * subzone for this player. Otherwise the requested name is used unchanged.
 */
namespace gameLogic { namespace durak {
using System;
public class CompleteActionHelper_MoveCard_117__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_117__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> moveCardDeferred, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.moveCardDeferred = moveCardDeferred;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone zoneTo = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// The default is an already-resolved promise of the requested name, so the then call below
		// works the same on both branches.
		global::logic.Promise<string> promise = global::logic.Promise<object>.resolve<string>(this.actionDescription.ZoneTo);
		// string.Equals here is an ordinal comparison. For example, ZoneTo "Table" with a zone
		// named "Table" switches to the subzone lookup; a different name keeps ZoneTo.
		if (string.Equals(this.actionDescription.ZoneTo, zoneTo.Name)) {
			promise = this._gthis.GetFirstEmptyTableZoneSubzoneAsync(this.player, this.actionDescription.ZoneTo, zoneTo);
		}
		
		// The continuation also receives zoneTo and both moveCardDeferred and deferred, so the
		// _124 callback can use them.
		promise.then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_124__Fun(zoneTo, this.players, this.player, this.moveCardDeferred, this.deferred, this.actionDescription, this._gthis)) )) ));
		return default(object);
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> moveCardDeferred;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
