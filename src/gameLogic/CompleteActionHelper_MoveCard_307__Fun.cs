/*
 * Decides after a card move whether the round has ended and records the reason on the helper. The
 * checks run in a fixed order and the first match wins: four same cards on the table, then a
 * transfer move, then a full beat-off. Only when none matches does it start the asynchronous
 * take-all check, whose answer the _333 callback records.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_MoveCard_307__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_307__Fun(global::model.Zone tableZone2, global::logic.List<global::model.Player> players, global::model.Player player, global::logic.Deferred<bool> deferred, global::model.ActionDescription actionDescription, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.tableZone2 = tableZone2;
		this.players = players;
		this.player = player;
		this.deferred = deferred;
		this.actionDescription = actionDescription;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone trashZone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// Four same cards end the round with the DefenderBeatOffAllCards reason; there is no
		// separate reason for this case.
		if (this._gthis.CheckForFourSameCards(tableZone2)) {
			this._gthis._endRoundReason = global::gameLogic.durak.RoundEndedReason.DefenderBeatOffAllCards;
			this._gthis._isRoundEnded = true;
			this.deferred.resolve(true);
		}
		 else if (this._gthis.CheckIfCardMoveWasATransfer(this.player, this.tableZone2, this.actionDescription)) {
			// Only the transfer branch pauses the model's game-end check before marking the round
			// ended.
			this._gthis._model.PauseGameEndCheck();
			this._gthis._endRoundReason = global::gameLogic.durak.RoundEndedReason.DefenderTransferCards;
			this._gthis._isRoundEnded = true;
			this.deferred.resolve(true);
		}
		 else if (this._gthis.IsDefenderBeatOffAllCards(this.players, tableZone2, trashZone)) {
			this._gthis._endRoundReason = global::gameLogic.durak.RoundEndedReason.DefenderBeatOffAllCards;
			this._gthis._isRoundEnded = true;
			this.deferred.resolve(true);
		}
		 else {
			// deferred is resolved by the _333 callback, not here. This path finishes only after
			// the take-all check completes.
			this._gthis.IsDefenderTakesAllCardsAsync(this.players, tableZone2, trashZone).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_333__Fun(this.deferred, this._gthis)) )) ));
		}
		
		return default(object);
	}
	
	
	public global::model.Zone tableZone2;
	
	public global::logic.List<global::model.Player> players;
	
	public global::model.Player player;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::model.ActionDescription actionDescription;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
