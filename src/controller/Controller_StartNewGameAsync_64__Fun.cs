/*
 * First continuation of Controller.StartNewGameAsync, run after every AddPlayerAsync promise has
 * resolved. Their results are cast to a bool array and ignored. It starts SetupGameAsync with the
 * captured lastFoolId. It then passes the same deferred and controller to
 * Controller_StartNewGameAsync_66__Fun, which resolves the caller's promise.
 */
using System;

#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_StartNewGameAsync_64__Fun : global::haxe.lang.Function
    {
        public Controller_StartNewGameAsync_64__Fun(string lastFoolId, global::logic.Deferred<bool> deferred, global::controller.Controller _gthis) : base(1, 0)
        {
            this.lastFoolId = lastFoolId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                global::haxe.root.Array<bool> _ = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) ((__fn_float1)) )) )) )) ) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) )) )) ));
                this._gthis._model.SetupGameAsync(this.lastFoolId).then<bool>(new global::controller.Controller_StartNewGameAsync_66__Fun(this.deferred, this._gthis));
                return true;
            }
        }


        public string lastFoolId;
        public global::logic.Deferred<bool> deferred;
        public global::controller.Controller _gthis;
    }
}
