// Stand-in for the Haxe standard library (haxe.root): Array and Array<T>, the growable arrays of generated code.
using System;

namespace haxe.root
{
    /// <summary>Untyped view of a Haxe array, as dynamic calls pass their arguments.</summary>
    public abstract class Array
    {
        public abstract int length { get; }
        protected abstract object __get(int idx);
        protected abstract void __set(int idx, object v);

        /// <summary>Reading past the end gives null.</summary>
        public object this[int idx] { get { return __get(idx); } set { __set(idx, value); } }
    }

    public class Array<T> : Array
    {
        private T[] __a;
        private int _length;

        public Array() : this(new T[0]) { }
        public Array(T[] native) { __a = native ?? new T[0]; _length = __a.Length; }

        public override int length { get { return _length; } }

        /// <summary>Reading past the end gives the default; writing past it grows the array.</summary>
        public new T this[int idx]
        {
            get { return (idx >= 0 && idx < _length) ? __a[idx] : default(T); }
            set
            {
                if (idx < 0) throw new IndexOutOfRangeException();
                if (idx >= __a.Length) System.Array.Resize(ref __a, Math.Max(idx + 1, __a.Length * 2));
                __a[idx] = value;
                if (idx >= _length) _length = idx + 1;
            }
        }

        protected override object __get(int idx) { return this[idx]; }
        protected override void __set(int idx, object v) { this[idx] = global::haxe.lang.Runtime.genericCast<T>(v); }

        public int push(T x) { this[_length] = x; return _length; }

        /// <summary>Removes and returns the last element; no value when empty.</summary>
        public global::haxe.lang.Null<T> pop()
        {
            if (_length == 0) return default(global::haxe.lang.Null<T>);
            T v = __a[--_length];
            __a[_length] = default(T);
            return new global::haxe.lang.Null<T>(v, true);
        }

        /// <summary>The array as an Array of T_c: itself when it already is one, else a copy with each element cast.</summary>
        public static Array<T_c> __hx_cast<T_c>(Array obj)
        {
            if (obj == null) return null;
            if (obj is Array<T_c> same) return same;
            T_c[] copy = new T_c[obj.length];
            for (int i = 0; i < copy.Length; i++) copy[i] = global::haxe.lang.Runtime.genericCast<T_c>(obj[i]);
            return new Array<T_c>(copy);
        }
    }
}
