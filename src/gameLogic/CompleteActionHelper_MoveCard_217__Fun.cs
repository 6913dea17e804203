/*
 * Decides whether to add another subzone to the table after a move, using the card limit it
 * receives. An attacker or throw-up player gets a new subzone when there is room and the last
 * subzone holds a card. In a Transfer game, a defender triggers a check of the next player's hand
 * in the _236 callback. Every other case resolves addSubzoneDeferred true and changes nothing.
 */
namespace gameLogic { namespace durak {
using System;
public class CompleteActionHelper_MoveCard_217__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_217__Fun(global::model.Zone tableZone1, global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> addSubzoneDeferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.tableZone1 = tableZone1;
		this.players = players;
		this.player = player;
		this.addSubzoneDeferred = addSubzoneDeferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		// The limit comes from the object slot through toInt, or from the numeric slot truncated
		// to int when the object slot is Runtime.undefined.
		int maxCards = ((int) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((int) (((double) (__fn_float1) ))) : ((int) (global::haxe.lang.Runtime.toInt(__fn_dyn1))) )) ;
		// GameKind is compared with the Transfer kind by ordinal string equality.
		bool isTransferMove = string.Equals(this._gthis._main.GameKind, global::model.GameKind.Transfer);
		// All three conditions must hold. Example: maxCards 6, 3 subzones, an Attacker, last
		// subzone holding a card gives a fourth subzone. If the last subzone is empty, nothing is
		// added.
		if (( ( tableZone1.Subzones.Count < maxCards ) && ( player.Roles.Contains(global::model.RoleType.Attacker) || player.Roles.Contains(global::model.RoleType.ThrowUp) ) && ( tableZone1.Subzones.Get(( tableZone1.Subzones.Count - 1 )).Elements.Count != 0 ) )) {
			this._gthis._main.AddSubzoneToTableAsync(tableZone1).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_223__Fun(this.addSubzoneDeferred)) )) ));
		}
		 else if (( isTransferMove && ( this.player.Roles.Contains(global::model.RoleType.Defender) && ( tableZone1.Subzones.Count < maxCards ) ) )) {
			// The next player in the game's Hand zone is fetched so the _236 callback can compare
			// its card count with the number of subzones.
			global::model.Player nextPlayerInGame = this._gthis._main.GetFirstNextPlayerInGame(this.player, this.players);
			if (( default(global::model.Player) != nextPlayerInGame )) {
				this._gthis._main.GetZoneAsync(nextPlayerInGame.Zones.Get("Hand")).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_236__Fun(tableZone1, this.addSubzoneDeferred, this._gthis)) )) ));
			}
			 else {
				// With no next player there is nothing to compare, so this step ends as success.
				this.addSubzoneDeferred.resolve(true);
			}
			
		}
		 else {
			// No subzone is needed. The step still resolves true, so the move goes ahead.
			this.addSubzoneDeferred.resolve(true);
		}
		
		return default(object);
	}
	
	
	public global::model.Zone tableZone1;
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> addSubzoneDeferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
