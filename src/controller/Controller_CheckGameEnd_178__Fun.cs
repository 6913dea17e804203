/*
 * Callback for CheckGameEnd's model call. It reads the bool result from whichever argument slot
 * carries it. If the game has ended, it clears the pending round-end reason and leaves the action
 * gate closed; otherwise it reopens the gate. The result is returned unchanged.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_CheckGameEnd_178__Fun : global::haxe.lang.Function
    {
        public Controller_CheckGameEnd_178__Fun(global::controller.Controller _gthis) : base(1, 0)
        {
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool isGameEnded = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                if (isGameEnded)
                {
                    this._gthis._roundEndedReason = default;
                }
                else
                {
                    this._gthis._canMakeOperationsWithActions = true;
                }

                return isGameEnded;
            }
        }


        public global::controller.Controller _gthis;
    }
}
