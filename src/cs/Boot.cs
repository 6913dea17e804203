/*
 * Start-up hook. Controller.Main calls init before anything else, and init only calls
 * cs.Lib.applyCultureChanges. The constructors do no setup of their own.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace cs
{
    public class Boot : global::haxe.lang.HxObject
    {
        public Boot(global::haxe.lang.EmptyObject empty) : base(empty)
        {
        }


        public Boot() : base(global::haxe.lang.EmptyObject.EMPTY)
        {
            global::cs.Boot.__hx_ctor_cs_Boot(this);
        }


        public static void __hx_ctor_cs_Boot(global::cs.Boot __hx_this)
        {
        }


        public static void init()
        {
            global::cs.Lib.applyCultureChanges();
        }
    }
}
