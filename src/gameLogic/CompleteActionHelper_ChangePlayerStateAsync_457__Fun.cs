/*
 * Final step of the player-state sequence. It decides whether the round has ended and why, writes
 * _endRoundReason and _isRoundEnded on the shared helper, and then resolves deferred true in every
 * case.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_ChangePlayerStateAsync_457__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_ChangePlayerStateAsync_457__Fun(global::model.Zone trashZone, global::model.Zone tableZone, global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.trashZone = trashZone;
		this.tableZone = tableZone;
		this.players = players;
		this.deferred = deferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		bool isDefenderTakesCards = ((bool) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((bool) (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )))) : ((bool) (global::haxe.lang.Runtime.toBool(__fn_dyn1))) )) ;
		// Taking all cards takes priority. The beat-off check runs only when the defender does not
		// take the cards.
		if (isDefenderTakesCards) {
			this._gthis._endRoundReason = global::gameLogic.durak.RoundEndedReason.DefenderTakesAll;
			this._gthis._isRoundEnded = true;
		}
		 else if (this._gthis.IsDefenderBeatOffAllCards(this.players, this.tableZone, this.trashZone)) {
			this._gthis._endRoundReason = global::gameLogic.durak.RoundEndedReason.DefenderBeatOffAllCards;
			this._gthis._isRoundEnded = true;
		}
		
		// deferred is resolved true whether or not the round ended. Callers read the helper's
		// fields for the result.
		this.deferred.resolve(true);
		return isDefenderTakesCards;
	}
	
	
	public global::model.Zone trashZone;
	
	public global::model.Zone tableZone;
	
	public global::logic.List<global::model.Player> players;
	
	public global::logic.Deferred<bool> deferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
