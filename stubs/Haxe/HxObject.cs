// Stand-in for the Haxe C# runtime (haxe.lang): IHxObject, HxObject and EmptyObject, the base of generated classes and their dynamic field access.
namespace haxe.lang
{
    /// <summary>Marks the constructor that allocates an object without running its Haxe constructor body.</summary>
    public enum EmptyObject { EMPTY }

    /// <summary>Dynamic field access by name and name hash, as generated classes implement it.</summary>
    public interface IHxObject
    {
        bool __hx_deleteField(string field, int hash);
        object __hx_lookupField(string field, int hash, bool throwErrors, bool isCheck);
        double __hx_lookupField_f(string field, int hash, bool throwErrors);
        object __hx_lookupSetField(string field, int hash, object value);
        double __hx_lookupSetField_f(string field, int hash, double value);
        double __hx_setField_f(string field, int hash, double value, bool handleProperties);
        object __hx_setField(string field, int hash, object value, bool handleProperties);
        object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties);
        double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties);
        object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs);
        void __hx_getFields(global::haxe.root.Array<object> baseArr);
    }

    /// <summary>Base of every generated class: a field the subclass's switch does not know ends here.</summary>
    public class HxObject : IHxObject
    {
        public HxObject() { }
        public HxObject(EmptyObject empty) { }

        public virtual bool __hx_deleteField(string field, int hash) { return false; }

        public virtual object __hx_lookupField(string field, int hash, bool throwErrors, bool isCheck)
        {
            if (isCheck) return Runtime.undefined;
            if (throwErrors) throw HaxeException.wrap("Field not found.");
            return null;
        }

        public virtual double __hx_lookupField_f(string field, int hash, bool throwErrors)
        {
            if (throwErrors) throw HaxeException.wrap("Field not found or incompatible field type.");
            return 0.0;
        }

        public virtual object __hx_lookupSetField(string field, int hash, object value) { throw HaxeException.wrap("Cannot access field for writing."); }
        public virtual double __hx_lookupSetField_f(string field, int hash, double value) { throw HaxeException.wrap("Cannot access field for writing or incompatible type."); }
        public virtual double __hx_setField_f(string field, int hash, double value, bool handleProperties) { return __hx_lookupSetField_f(field, hash, value); }
        public virtual object __hx_setField(string field, int hash, object value, bool handleProperties) { return __hx_lookupSetField(field, hash, value); }
        public virtual object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties) { return __hx_lookupField(field, hash, throwErrors, isCheck); }
        public virtual double __hx_getField_f(string field, int hash, bool throwErrors, bool handleProperties) { return __hx_lookupField_f(field, hash, throwErrors); }

        /// <summary>A method the subclass does not dispatch is read as a function value and called with the arguments.</summary>
        public virtual object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
        {
            object fn = __hx_getField(field, hash, true, false, false);
            if (fn is Function f) return f.__hx_invokeDynamic(dynargs);
            throw HaxeException.wrap("Cannot call field " + field + ": not a function.");
        }

        public virtual void __hx_getFields(global::haxe.root.Array<object> baseArr) { }
    }
}
