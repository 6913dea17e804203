/*
 * Final step of Controller.StartNewGameAsync. Once setup is done, it opens the action gate, makes
 * Update active and marks the controller initialized, then resolves the caller's promise with the
 * setup result. The flags are set before resolving, so code reacting to the promise sees an
 * initialized controller.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_StartNewGameAsync_66__Fun : global::haxe.lang.Function
    {
        public Controller_StartNewGameAsync_66__Fun(global::logic.Deferred<bool> deferred, global::controller.Controller _gthis) : base(1, 0)
        {
            this.deferred = deferred;
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool _ = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                this._gthis._canMakeOperationsWithActions = true;
                this._gthis._isStateMachineAvailable = true;
                this._gthis._isInitialized = true;
                this.deferred.resolve(_);
                return _;
            }
        }


        public global::logic.Deferred<bool> deferred;
        public global::controller.Controller _gthis;
    }
}
