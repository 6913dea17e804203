/*
 * Wrapper that Controller.Update uses to run an action closure with no arguments. The closure's
 * result is discarded and null is returned.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace controller
{
    public class Controller_Update_94__Fun : global::haxe.lang.Function
    {
        public Controller_Update_94__Fun(global::haxe.lang.Function f1) : base(0, 0)
        {
            this.f1 = f1;
        }


        public override object __hx_invoke0_o()
        {
            {
                this.f1.__hx_invoke0_o();
                return default(object);
            }
        }


        public global::haxe.lang.Function f1;
    }
}
