/*
 * Continuation of role setup: Promise.all hands it the results of every role and state write. It
 * resolves the deferred with true without reading those results, and returns true.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_SetupPlayersRolesAsync_227__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupPlayersRolesAsync_227__Fun(logic.Deferred<bool> deferred) : base(1, 0){
			this.deferred = deferred;
		}
		
		public logic.Deferred<bool> deferred;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			global::haxe.root.Array<bool> results = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1)) )))) ) : ( ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) )))) ));
			// Every role and state write has settled, so the roles are in place.
			deferred.resolve(true);
			return true;
		}
		
	}
}
