/*
 * Last step of Controller.PlayerDisconnectedAsync. It arms the game-end check, reopens the action
 * gate and resolves the caller's promise with true whatever the model returned. The model's own
 * result is used only as this callback's return value.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_PlayerDisconnectedAsync_249__Fun : global::haxe.lang.Function
    {
        public Controller_PlayerDisconnectedAsync_249__Fun(global::logic.Deferred<bool> deferred, global::controller.Controller _gthis) : base(1, 0)
        {
            this.deferred = deferred;
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool _ = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                this._gthis._canCheckGameEnd = true;
                this._gthis._canMakeOperationsWithActions = true;
                this.deferred.resolve(true);
                return _;
            }
        }


        public global::logic.Deferred<bool> deferred;
        public global::controller.Controller _gthis;
    }
}
