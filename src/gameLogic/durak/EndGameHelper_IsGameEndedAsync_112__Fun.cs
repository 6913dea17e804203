/*
 * Decides whether a defending last player loses. It counts table subzones that hold exactly one
 * card and checks whether any card in the defender's hand can beat one of those cards under the
 * given trump suit. The game goes on, resolving false, only if a beat is possible and the
 * single-card count is at least the hand size. Otherwise SetGameEndedAsync ends the game with this
 * player as the loser.
 */
using System;
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class EndGameHelper_IsGameEndedAsync_112__Fun : Function {
		public EndGameHelper_IsGameEndedAsync_112__Fun(Zone tableZone, List<Player> players, Zone lastPlayerZone, Player lastPlayer, Deferred<bool> deferred, EndGameHelper _gthis) : base(1, 0) {
			this.tableZone = tableZone;
			this.players = players;
			this.lastPlayerZone = lastPlayerZone;
			this.lastPlayer = lastPlayer;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			string trumpSuit = __fn_dyn1 == Runtime.undefined ? Runtime.toString(((object) (__fn_float1))) : Runtime.toString(__fn_dyn1);
			bool canBeat = false;
			int tableZoneElementsLength = 0;
			ListIterator<Zone> to = this.tableZone.Subzones.iterator();
			while (to.hasNext()) {
				Zone z = to.next();
				if (z.Elements.Count == 1) {
					tableZoneElementsLength++;
					// Once a beat is found, the hand is not searched again, but every subzone is
					// still counted.
					if (!canBeat) {
						ListIterator<Element> to1 = this.lastPlayerZone.Elements.iterator();
						while (to1.hasNext()) {
							Element element = to1.next();
							if (this._gthis._main.IsDefenderCardCanBeatCard(element, z.Elements.Get(0), trumpSuit)) {
								canBeat = true;
								break;
							}
						}
					}
				}
			}

			// Example: two single-card subzones, three cards in hand and a possible beat gives 2 <
			// 3, so the game ends. With three single-card subzones it resolves false instead.
			if ((canBeat && (tableZoneElementsLength >= this.lastPlayerZone.Elements.Count))) {
				this.deferred.resolve(false);
			} else {
				this._gthis.SetGameEndedAsync(this.lastPlayer, this.players).then<bool>(new EndGameHelper_IsGameEndedAsync_139__Fun(this.deferred));
			}

			return true;
		}
		public Zone tableZone;
		public List<Player> players;
		public Zone lastPlayerZone;
		public Player lastPlayer;
		public Deferred<bool> deferred;
		public EndGameHelper _gthis;
	}
}
