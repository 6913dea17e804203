/*
 * Callback for EndRound's model call. It lifts any game-end check pause and arms CheckGameEnd,
 * which reopens the action gate if the game goes on. The model's result is returned unchanged.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_EndRound_217__Fun : global::haxe.lang.Function
    {
        public Controller_EndRound_217__Fun(global::controller.Controller _gthis) : base(1, 0)
        {
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool success = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                this._gthis._isGameEndCheckPaused = false;
                this._gthis._canCheckGameEnd = true;
                return success;
            }
        }


        public global::controller.Controller _gthis;
    }
}
