/*
 * First continuation of Controller.PlayerDisconnectedAsync, run after every ReturnElementAsync
 * promise has resolved. The array of their results is cast but not used. It then calls the model's
 * PlayerDisconnectedAsync with the captured player id and leave flag. The next step,
 * Controller_PlayerDisconnectedAsync_249__Fun, gets the same deferred and settles the promise the
 * caller holds.
 */
using System;

#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_PlayerDisconnectedAsync_247__Fun : global::haxe.lang.Function
    {
        public Controller_PlayerDisconnectedAsync_247__Fun(string playerId, bool isLeave, global::logic.Deferred<bool> deferred, global::controller.Controller _gthis) : base(1, 0)
        {
            this.playerId = playerId;
            this.isLeave = isLeave;
            this.deferred = deferred;
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                global::haxe.root.Array<bool> _ = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (((object) ((__fn_float1)) )) )) )) ) : (((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1) )) )) ));
                this._gthis._model.PlayerDisconnectedAsync(this.playerId, this.isLeave).then<bool>(new global::controller.Controller_PlayerDisconnectedAsync_249__Fun(this.deferred, this._gthis));
                return true;
            }
        }


        public string playerId;
        public bool isLeave;
        public global::logic.Deferred<bool> deferred;
        public global::controller.Controller _gthis;
    }
}
