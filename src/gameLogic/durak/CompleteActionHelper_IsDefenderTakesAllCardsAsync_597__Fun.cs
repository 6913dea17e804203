/*
 * Decides, once it receives the defender's zone, whether the defender will take all cards on the
 * table, and resolves the captured deferred with that answer. It derives a "table full" flag from
 * the table's subzones, the trash zone, the configured limits and the defender's hand. It then
 * scans player states. The result is true only when some player is in TakeAll and either every
 * other player counts as passed or the table is full.
 */
namespace gameLogic.durak{
	using System;
	using haxe.lang;
	public class CompleteActionHelper_IsDefenderTakesAllCardsAsync_597__Fun : global::haxe.lang.Function {
		
		public global::model.Zone trashZone;
		
		public global::model.Zone tableZone;
		
		public global::logic.List<global::model.Player> players;
		
		public global::logic.Deferred<bool> deferred;
		
		/// <summary>
		/// A one-element array used as a counter that is incremented in place, so the count is
		/// shared with whoever passed the array in and grows on each invocation.
		/// </summary>
		public int[] defenderCardsOnTable;
		
		public global::gameLogic.durak.CompleteActionHelper _gthis;
		
		public CompleteActionHelper_IsDefenderTakesAllCardsAsync_597__Fun(global::model.Zone trashZone, global::model.Zone tableZone, global::logic.List<global::model.Player> players, global::logic.Deferred<bool> deferred, int[] defenderCardsOnTable, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0) {
			this.trashZone = trashZone;
			this.tableZone = tableZone;
			this.players = players;
			this.deferred = deferred;
			this.defenderCardsOnTable = defenderCardsOnTable;
			this._gthis = _gthis;
		}
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			// The argument arrives in the object slot unless that slot holds the undefined marker,
			// in which case the numeric slot is used.
			global::model.Zone defenderZone = ( (__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (((global::model.Zone) ((object) (__fn_float1)) )) : (((global::model.Zone) (__fn_dyn1) )) );
			int maxCardsOnTable = this._gthis._main.MaxCardsOnTable;
			// An empty trash zone switches the limit from MaxCardsOnTable to MaxCardsInFirstBeat.
			if (this.trashZone.Elements.Count == 0) {
				maxCardsOnTable = this._gthis._main.MaxCardsInFirstBeat;
			}
			bool isTableFull = (this.tableZone.Subzones.Count == maxCardsOnTable) && (this.tableZone.Subzones.Get(this.tableZone.Subzones.Count - 1).Elements.Count > 0);
			int endOfDeckPlayersCount = 0;
			{
				int _g = 0;
				int _g1 = this.tableZone.Subzones.Count;
				// Subzones holding two cards add to the pair counter, and empty subzones are
				// counted separately.
				while (_g < _g1) {
					int index = _g++;
					if (this.tableZone.Subzones.Get(((int) (index) )).Elements.Count == 2) {
						int[] _g2 = this.defenderCardsOnTable;
						_g2[0] = ((int) ((_g2[0] + 1)) );
					}
					else if (this.tableZone.Subzones.Get(((int) (index) )).Elements.Count == 0) {
						endOfDeckPlayersCount++;
					}
				}
			}
			// For example, 4 subzones with 1 empty, a counter of 1 and 2 cards in the defender's
			// zone gives 4 - 1 == 2 + 1, so the table counts as full.
			if (this.tableZone.Subzones.Count - endOfDeckPlayersCount == defenderZone.Elements.Count + this.defenderCardsOnTable[0]) {
				isTableFull = true;
			}
			if (this.tableZone.Subzones.Get(0).Elements.Count == 1) {
				// Applies only with four subzones whose fourth is occupied, or five whose fifth is
				// empty.
				if (((this.tableZone.Subzones.Count == 4) && (this.tableZone.Subzones.Get(3).Elements.Count > 0)) || ((this.tableZone.Subzones.Count == 5) && (this.tableZone.Subzones.Get(4).Elements.Count == 0))) {
					string initialValue = this.tableZone.Subzones.Get(0).Elements.Get(0).Parameters.Get("Value");
					bool canBeAllTransformed = true;
					if (this.tableZone.Subzones.Get(0).Elements.Count == 1) {
						{
							int _g11 = 1;
							int _g3 = this.tableZone.Subzones.Count;
							while (_g11 < _g3) {
								int i = _g11++;
								// A pair, or a single card whose Value differs from the first
								// card's, stops the scan.
								if ((this.tableZone.Subzones.Get(i).Elements.Count == 2) || (((this.tableZone.Subzones.Get(i).Elements.Count == 1) && !string.Equals(this.tableZone.Subzones.Get(i).Elements.Get(0).Parameters.Get("Value"), initialValue))))  {
									canBeAllTransformed = false;
									break;
								}
							}
						}
						// This check can only raise isTableFull, never clear it.
						if ( ! (isTableFull) ) {
							isTableFull = canBeAllTransformed;
						}
					}
				}
			}
			int passedPlayersCount = 0;
			bool isAtLeastOneTakingAllCards = false;
			{
				global::logic.ListIterator<global::model.Player> p = this.players.iterator();
				while (p.hasNext()) {
					global::model.Player player = p.next();
					// Passing, being ended or holding the Pending role all count as passed.
					if (string.Equals(player.State, global::model.StateType.Pass) || player.IsEnded || player.Roles.Contains(global::model.RoleType.Pending)) {
						passedPlayersCount++;
					}
					else if (string.Equals(player.State, global::model.StateType.TakeAll)) {
						isAtLeastOneTakingAllCards = true;
					}
				}
			}
			bool isDefenderTakingAllCards = ((passedPlayersCount == this.players.Count - 1) || isTableFull) && isAtLeastOneTakingAllCards;
			this.deferred.resolve(isDefenderTakingAllCards);
			return true;
		}
		
	}
}
