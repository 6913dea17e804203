/*
 * Continuation that receives the player list, finds the defender and the next player in game after
 * them, and tries to give that neighbor the ThrowUp role. If the role can be given it chains to
 * the 1217 step. Otherwise it logs and resolves the shared deferred with false.
 */
using System;
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class DurakFacade_ActivateThrowUpPlayerAsync_1209__Fun : Function {
		public DurakFacade_ActivateThrowUpPlayerAsync_1209__Fun(Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0) {
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			// The list arrives in the dynamic slot, or in the float slot when the dynamic one is
			// Runtime.undefined.
			List<Player> players = __fn_dyn1 == Runtime.undefined ? ((List<Player>) ((object) (__fn_float1))) : ((List<Player>) (__fn_dyn1));
			Player defender = this._gthis._model.GetPlayerByRole(players, RoleType.Defender, this._gthis._gameId);
			Player neighbor = this._gthis.GetFirstNextPlayerInGame(defender, players);
			// The neighbor is rejected if it is the defender itself or already holds Attacker or
			// ThrowUp, so a role is never added twice.
			if ((neighbor != defender && !neighbor.Roles.Contains(RoleType.Attacker)) && !neighbor.Roles.Contains(RoleType.ThrowUp)) {
				this._gthis._model.SetPlayerRoleAsync(neighbor, RoleType.ThrowUp, this._gthis._gameId).then<object>(new DurakFacade_ActivateThrowUpPlayerAsync_1217__Fun(neighbor, this.deferred, this._gthis));
			} else {
				logic.Logger.WriteLine("ActivateThrowUpPlayer; No neighbor");
				this.deferred.resolve(false);
			}

			return null;
		}
		public Deferred<bool> deferred;
		public DurakFacade _gthis;
	}
}
