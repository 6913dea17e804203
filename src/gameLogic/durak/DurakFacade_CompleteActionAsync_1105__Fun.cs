/*
 * Continuation that receives the game's players and finds the one named by action.PlayerId. It
 * then loads that player's "Hand" zone so the 1113 step can check the move against it. If no
 * player matches, the chain ends early with false on the deferred; resetTurnsMissed, action and
 * deferred are passed on unchanged.
 */
using System;
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class DurakFacade_CompleteActionAsync_1105__Fun : Function {
		public DurakFacade_CompleteActionAsync_1105__Fun(bool resetTurnsMissed, Deferred<bool> deferred, ActionDescription action, DurakFacade _gthis) : base(1, 0) {
			this.resetTurnsMissed = resetTurnsMissed;
			this.deferred = deferred;
			this.action = action;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			List<Player> players = __fn_dyn1 == Runtime.undefined ? ((List<Player>) ((object) (__fn_float1))) : ((List<Player>) (__fn_dyn1));
			Player player = null;
			ListIterator<Player> to = players.iterator();
			while (to.hasNext()) {
				Player p = to.next();
				// No break, so if several players share the id the last match wins. If none
				// matches, player stays null and the deferred is resolved with false.
				if (string.Equals(p.Id, this.action.PlayerId)) {
					player = p;
				}
			}

			// The early return keeps player.Zones from being read on null.
			if (player == null) {
				this.deferred.resolve(false);
				return null;
			}

			// Zones maps a zone kind to a zone name; the "Hand" entry names this player's hand,
			// which is then fetched by name for this game.
			this._gthis._model.GetZoneByNameAsync(player.Zones.Get("Hand"), this._gthis._gameId).then<object>(new DurakFacade_CompleteActionAsync_1113__Fun(this.resetTurnsMissed, player, this.deferred, this.action, this._gthis));
			return null;
		}
		public bool resetTurnsMissed;
		public Deferred<bool> deferred;
		public ActionDescription action;
		public DurakFacade _gthis;
	}
}
