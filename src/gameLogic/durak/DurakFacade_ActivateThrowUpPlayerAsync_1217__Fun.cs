/*
 * Second step of the throw-up activation. Once the ThrowUp role is stored, it sets the neighbor's
 * state to InGame and passes the same neighbor and deferred to the 1219 step.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class DurakFacade_ActivateThrowUpPlayerAsync_1217__Fun : Function {
		public DurakFacade_ActivateThrowUpPlayerAsync_1217__Fun(Player neighbor, Deferred<bool> deferred, DurakFacade _gthis) : base(1, 0) {
			this.neighbor = neighbor;
			this.deferred = deferred;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			// The role-setting result is read but not used.
			bool _ = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			// default(Null<bool>) leaves the optional third argument of SetPlayerStateAsync unset.
			this._gthis.SetPlayerStateAsync(this.neighbor, StateType.InGame, default(Null<bool>)).then<object>(new DurakFacade_ActivateThrowUpPlayerAsync_1219__Fun(this.neighbor, this.deferred));
			return null;
		}
		public Player neighbor;
		public Deferred<bool> deferred;
		public DurakFacade _gthis;
	}
}
