namespace gameLogic.durak{
	using System;
	/// <summary>
	/// Third step of the table setup, run once the fresh table subzone exists. The rest of the new
	/// round is the same as for any round that did not end with a transfer: the round counter,
	/// the hands, the roles and the states, after which the shared deferred resolves.
	/// </summary>
	public class EndRoundHelper_SetupTableForNewRound_140__Fun : global::haxe.lang.Function{
		public    EndRoundHelper_SetupTableForNewRound_140__Fun(global::logic.List<global::model.Player> players, bool isDefenderTakesAll, global::logic.Deferred<bool> deferred, global::gameLogic.durak.EndRoundHelper _gthis) : base(1, 0){
			unchecked{
				this.players = players;
				this.isDefenderTakesAll = isDefenderTakesAll;
				this.deferred = deferred;
				this._gthis = _gthis;
			}
			
		}
		
		
		public override   object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			unchecked {
				global::model.Zone subzone = ( (( __fn_dyn1 == ((object) (global::haxe.lang.Runtime.undefined) )) ? (((global::model.Zone) (((object) (__fn_float1))) )) : (((global::model.Zone) (__fn_dyn1) )) ) );
				// The table zone is not needed past this point, and the reason only has to say
				// that this was not a transfer.
				this._gthis.SetupTableForNewRound(this.players, ( (this.isDefenderTakesAll) ? (global::gameLogic.durak.RoundEndedReason.DefenderTakesAll) : (global::gameLogic.durak.RoundEndedReason.DefenderBeatOffAllCards) ), null, this.isDefenderTakesAll, this.deferred);
				return default(object);
			}
		}
		
		
		public   global::logic.List<global::model.Player> players;
		
		public   bool isDefenderTakesAll;
		
		public   global::logic.Deferred<bool> deferred;
		
		public   global::gameLogic.durak.EndRoundHelper _gthis;
		
	}
}
