/*
 * Last legality check for a move. Given the destination zone, it resolves deferred with whether
 * the zone's card count fits the player's role, and resolves false when the zone is missing.
 */
namespace gameLogic { namespace durak {
using System;
public class CompleteActionHelper_CanPlayerMoveCardToZoneAsync_562__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_CanPlayerMoveCardToZoneAsync_562__Fun(global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription) : base(1, 0)
	{
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone zoneTo = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// A null destination means ZoneTo matched no zone. The move is refused and logged.
		if (( default(global::model.Zone) == zoneTo )) {
			global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("Zone not found: ", this.actionDescription.ZoneTo));
			this.deferred.resolve(false);
			return default(object);
		}
		
		// A defender may place only onto a destination that holds exactly one element. A zone with
		// 0 or 2 elements yields false.
		if (this.player.Roles.Contains(global::model.RoleType.Defender)) {
			bool set = ( zoneTo.Elements.Count == 1 );
			this.deferred.resolve(set);
		}
		 else {
			// Any other role needs an empty destination: Count 0 yields true, Count 1 yields
			// false.
			bool set1 = ( zoneTo.Elements.Count == 0 );
			this.deferred.resolve(set1);
		}
		
		return default(object);
	}
	
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.ActionDescription actionDescription;
	
}


} // end namespace durak
} // end namespace gameLogic
