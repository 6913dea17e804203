/*
 * Callback for Controller.PlayerTurnTimeLeftAsync. It arms the game-end check and reopens the
 * action gate that method closed. It then returns the model's success value as the result of the
 * promise handed to the caller.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_PlayerTurnTimeLeftAsync_274__Fun : global::haxe.lang.Function
    {
        public Controller_PlayerTurnTimeLeftAsync_274__Fun(global::controller.Controller _gthis) : base(1, 0)
        {
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool success = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                this._gthis._canCheckGameEnd = true;
                this._gthis._canMakeOperationsWithActions = true;
                return success;
            }
        }


        public global::controller.Controller _gthis;
    }
}
