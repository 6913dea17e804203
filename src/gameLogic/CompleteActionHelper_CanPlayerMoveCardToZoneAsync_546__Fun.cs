/*
 * Second legality check for a move, run on the source zone found by name. The move is refused when
 * the zone is missing or does not hold the element being moved: deferred is resolved false and a
 * log line names the cause. Otherwise the destination zone is fetched by name and checked by the
 * _562 callback. Each path here either resolves deferred or hands it on.
 */
namespace gameLogic { namespace durak {
using System;
public class CompleteActionHelper_CanPlayerMoveCardToZoneAsync_546__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_CanPlayerMoveCardToZoneAsync_546__Fun(global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		// The argument comes from the object slot, or from the numeric slot when the object slot
		// is Runtime.undefined.
		global::model.Zone zoneFrom = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// A null zone means ZoneFrom matched no zone for this game. The move is refused here,
		// before the Elements access below.
		if (( default(global::model.Zone) == zoneFrom )) {
			global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("Zone not found: ", this.actionDescription.ZoneFrom));
			this.deferred.resolve(false);
			return default(object);
		}
		
		// Membership test on the zone's Elements list. For example, an element that sits in some
		// other zone fails this test and the move is refused.
		if (zoneFrom.Elements.Contains(this.actionDescription.ElementToMove)) {
			this._gthis._model.GetZoneByNameAsync(this.actionDescription.ZoneTo, this._gthis._main.GameId).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_CanPlayerMoveCardToZoneAsync_562__Fun(this.player, this.deferred, this.actionDescription)) )) ));
		}
		 else {
			// The log line gives both the zone name and the element, so a refused move can be
			// traced.
			global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat("Element in zone from not found: ", this.actionDescription.ZoneFrom), "; "), this.actionDescription.ElementToMove.ToString()));
			this.deferred.resolve(false);
		}
		
		return default(object);
	}
	
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
