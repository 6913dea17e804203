/*
 * Updates the acting player's state based on their hand. An empty hand while Deck and Trump are
 * also empty sets the player to Ended. An empty hand alone sets the player to Pass. A hand that
 * still holds cards leaves the state as it is. Each path resolves playerEndedDeferred, either
 * directly or in the callback after SetPlayerStateAsync.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_279__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_279__Fun(global::model.Zone trumpZone, global::logic.Deferred<bool> playerEndedDeferred, global::model.Player player, global::model.Zone deckZone, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.trumpZone = trumpZone;
		this.playerEndedDeferred = playerEndedDeferred;
		this.player = player;
		this.deckZone = deckZone;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone playerZone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// All three zones must be empty. For example, an empty hand with one card left in Trump
		// gives Pass, not Ended.
		if ((( this.deckZone.IsEmpty && this.trumpZone.IsEmpty ) && playerZone.IsEmpty )) {
			// The third argument is a null Null<bool>. Completion is handled by the _283 callback,
			// which also marks the player as ended for this round.
			this._gthis._main.SetPlayerStateAsync(this.player, global::model.StateType.Ended, default(global::haxe.lang.Null<bool>)).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_283__Fun(this.playerEndedDeferred, this.player)) )) ));
		}
		 else if (playerZone.IsEmpty) {
			this._gthis._main.SetPlayerStateAsync(this.player, global::model.StateType.Pass, default(global::haxe.lang.Null<bool>)).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_292__Fun(this.playerEndedDeferred)) )) ));
		}
		 else {
			// false means no state change happened. The _303 step does not read this value.
			this.playerEndedDeferred.resolve(false);
		}
		
		return default(object);
	}
	
	
	public global::model.Zone trumpZone;
	
	public global::logic.Deferred<bool> playerEndedDeferred;
	
	public global::model.Player player;
	
	public global::model.Zone deckZone;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
