/*
 * Callback for CompleteAction's model call. It removes the completed head of the queue. It then
 * either reopens the action gate, when game-end checks are paused, or arms CheckGameEnd, whose
 * callback reopens the gate later. It logs the action id and returns the model's result.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_CompleteAction_149__Fun : global::haxe.lang.Function
    {
        public Controller_CompleteAction_149__Fun(global::model.ActionDescription action, global::controller.Controller _gthis) : base(1, 0)
        {
            this.action = action;
            this._gthis = _gthis;
        }


        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        {
            {
                bool success = ( (( __fn_dyn1 == global::haxe.lang.Runtime.undefined )) ? (global::haxe.lang.Runtime.toBool(((object) (__fn_float1) ))) : (global::haxe.lang.Runtime.toBool(__fn_dyn1)) );
                // The action is dequeued here rather than in CompleteAction, so it stays at the
                // head of the queue while the model works on it.
                this._gthis._completedActions.Dequeue();
                if (( this._gthis._isGameEndCheckPaused ))
                {
                    this._gthis._canMakeOperationsWithActions = true;
                }
                else
                {
                    this._gthis._canCheckGameEnd = true;
                }

                global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat("CompleteAction finished: ", this.action.ActionId));
                return success;
            }
        }


        public global::model.ActionDescription action;
        public global::controller.Controller _gthis;
    }
}
