/*
 * Wrapper that Controller.Update uses to evaluate a predicate closure. It calls the closure with
 * no arguments and converts its result to bool.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_Update_91__Fun : global::haxe.lang.Function
    {
        public Controller_Update_91__Fun(global::haxe.lang.Function f) : base(0, 0)
        {
            this.f = f;
        }


        public override object __hx_invoke0_o()
        {
            {
                return global::haxe.lang.Runtime.toBool(f.__hx_invoke0_o());
            }
        }


        public global::haxe.lang.Function f;
    }
}
