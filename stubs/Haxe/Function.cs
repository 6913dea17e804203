// Stand-in for the Haxe C# runtime (haxe.lang): Function (a function value with arity dispatch) and Closure (a named method bound to an object).
namespace haxe.lang
{
    /// <summary>
    /// A Haxe function value. Each argument travels as a pair: a number in the double slot with
    /// Runtime.undefined in the object slot, or any value in the object slot. Type 0 functions
    /// return objects (__hx_invokeN_o), type 1 return numbers (__hx_invokeN_f). A subclass overrides
    /// the variant of its own arity and type; every other entry point is routed to it.
    /// </summary>
    public abstract class Function
    {
        protected readonly int __fn_arity;
        protected readonly int __fn_type;

        protected Function(int arity, int type) { __fn_arity = arity; __fn_type = type; }

        public virtual object __hx_invoke0_o() { return __fn_type == 1 ? (object)__hx_invoke0_f() : Reroute(0, Pack()); }
        public virtual double __hx_invoke0_f() { return __fn_type == 1 ? Runtime.toDouble(Reroute(0, Pack())) : Runtime.toDouble(__hx_invoke0_o()); }

        public virtual object __hx_invoke1_o(double __fn_float1, object __fn_dyn1)
        { return __fn_type == 1 ? (object)__hx_invoke1_f(__fn_float1, __fn_dyn1) : Reroute(1, Pack(Arg(__fn_float1, __fn_dyn1))); }
        public virtual double __hx_invoke1_f(double __fn_float1, object __fn_dyn1)
        { return __fn_type == 1 ? Runtime.toDouble(Reroute(1, Pack(Arg(__fn_float1, __fn_dyn1)))) : Runtime.toDouble(__hx_invoke1_o(__fn_float1, __fn_dyn1)); }

        public virtual object __hx_invoke2_o(double __fn_float1, object __fn_dyn1, double __fn_float2, object __fn_dyn2)
        { return __fn_type == 1 ? (object)__hx_invoke2_f(__fn_float1, __fn_dyn1, __fn_float2, __fn_dyn2) : Reroute(2, Pack(Arg(__fn_float1, __fn_dyn1), Arg(__fn_float2, __fn_dyn2))); }
        public virtual double __hx_invoke2_f(double __fn_float1, object __fn_dyn1, double __fn_float2, object __fn_dyn2)
        { return __fn_type == 1 ? Runtime.toDouble(Reroute(2, Pack(Arg(__fn_float1, __fn_dyn1), Arg(__fn_float2, __fn_dyn2)))) : Runtime.toDouble(__hx_invoke2_o(__fn_float1, __fn_dyn1, __fn_float2, __fn_dyn2)); }

        /// <summary>Calls the function with its arguments in an array (null means none); missing arguments are null.</summary>
        public virtual object __hx_invokeDynamic(global::haxe.root.Array dynargs)
        {
            int n = dynargs == null ? 0 : dynargs.length;
            object a0 = n > 0 ? dynargs[0] : null, a1 = n > 1 ? dynargs[1] : null;
            switch (__fn_arity)
            {
                case 0: return __hx_invoke0_o();
                case 1: return __hx_invoke1_o(0.0, a0);
                case 2: return __hx_invoke2_o(0.0, a0, 0.0, a1);
                default: throw HaxeException.wrap("Function of arity " + __fn_arity + " cannot be called with " + n + " arguments.");
            }
        }

        /// <summary>An entry point of another arity than the function's own goes through __hx_invokeDynamic.</summary>
        private object Reroute(int calledArity, global::haxe.root.Array<object> args)
        {
            if (calledArity == __fn_arity) throw HaxeException.wrap("Function of arity " + __fn_arity + " does not implement this call.");
            return __hx_invokeDynamic(args);
        }

        internal static object Arg(double f, object d) { return d == Runtime.undefined ? (object)f : d; }
        internal static global::haxe.root.Array<object> Pack(params object[] args) { return new global::haxe.root.Array<object>(args); }
    }

    /// <summary>A method of an object named by its field name and hash, called through the object's __hx_invokeField.</summary>
    public class Closure : Function
    {
        public readonly object obj;
        public readonly string field;
        public readonly int hash;

        public Closure(object obj, string field, int hash) : base(-1, 0) { this.obj = obj; this.field = field; this.hash = hash; }

        public override object __hx_invoke0_o() { return __hx_invokeDynamic(Pack()); }
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) { return __hx_invokeDynamic(Pack(Arg(__fn_float1, __fn_dyn1))); }
        public override object __hx_invoke2_o(double __fn_float1, object __fn_dyn1, double __fn_float2, object __fn_dyn2)
        { return __hx_invokeDynamic(Pack(Arg(__fn_float1, __fn_dyn1), Arg(__fn_float2, __fn_dyn2))); }

        public override object __hx_invokeDynamic(global::haxe.root.Array dynargs)
        {
            if (dynargs == null) dynargs = Pack();
            if (obj is IHxObject hx) return hx.__hx_invokeField(field, hash, dynargs);
            return Runtime.slowCallField(obj, field, dynargs);
        }
    }
}
