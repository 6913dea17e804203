/*
 * Callback for GetActions. It logs that the model has finished and reopens the action gate. The
 * model's result is converted but ignored, and the callback always returns true.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_GetActions_120__Fun : global::haxe.lang.Function
    {
        public Controller_GetActions_120__Fun(global::controller.Controller _gthis) : base(1, 0)
        {
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool _ = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                global::logic.Logger.WriteLine("GetActions finished");
                // Reopening the gate here is what lets Update start the next gated step.
                this._gthis._canMakeOperationsWithActions = true;
                return true;
            }
        }


        public global::controller.Controller _gthis;
    }
}
