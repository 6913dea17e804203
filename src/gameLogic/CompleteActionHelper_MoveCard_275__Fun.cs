/*
 * Splits the end-of-move work into two parts linked by a new deferred. The _279 callback inspects
 * the player's hand together with Deck and Trump and resolves playerEndedDeferred. The _303
 * callback waits on that promise and then runs the round-end checks.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_275__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_275__Fun(global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::model.Zone deckZone, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.players = players;
		this.player = player;
		this.deferred = deferred;
		this.deckZone = deckZone;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone trumpZone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// A new deferred is made for each move. It makes the player-state update finish before the
		// round checks start.
		global::logic.Deferred<bool> playerEndedDeferred = new global::logic.Deferred<bool>();
		// player.Zones maps the key "Hand" to the value passed to GetZoneAsync to fetch this
		// player's hand.
		this._gthis._main.GetZoneAsync(this.player.Zones.Get("Hand")).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_279__Fun(trumpZone, playerEndedDeferred, this.player, this.deckZone, this._gthis)) )) ));
		// Registered right after the hand lookup starts. The _303 step runs only once
		// playerEndedDeferred resolves, whatever value it carries.
		playerEndedDeferred.promise().then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_303__Fun(this.players, this.player, this.deferred, this.actionDescription, this._gthis)) )) ));
		return default(object);
	}
	
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.Zone deckZone;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
