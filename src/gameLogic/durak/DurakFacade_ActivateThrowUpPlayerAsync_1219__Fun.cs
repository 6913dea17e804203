/*
 * Final step of the throw-up activation. It logs the neighbor's id and resolves the shared
 * deferred with true, telling the waiting caller that a throw-up player was activated.
 */
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class DurakFacade_ActivateThrowUpPlayerAsync_1219__Fun : Function {
		public DurakFacade_ActivateThrowUpPlayerAsync_1219__Fun(Player neighbor, Deferred<bool> deferred) : base(1, 0) {
			this.neighbor = neighbor;
			this.deferred = deferred;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			// The incoming boolean from the state change is ignored.
			bool _ = __fn_dyn1 == Runtime.undefined ? Runtime.toBool(((object) (__fn_float1))) : Runtime.toBool(__fn_dyn1);
			logic.Logger.WriteLine(Runtime.concat("ActivateThrowUpPlayer; player: ", this.neighbor.Id));
			this.deferred.resolve(true);
			return null;
		}
		public Player neighbor;
		public Deferred<bool> deferred;
	}
}
