// Stand-in for the Haxe C# runtime (haxe.lang): Null<T>, an optional value of a basic type.
namespace haxe.lang
{
    public struct Null<T>
    {
        public readonly T value;
        public readonly bool hasValue;

        public Null(T v, bool hasValue) { this.value = v; this.hasValue = hasValue; }

        /// <summary>Reads a dynamic value as an optional D: null or undefined give no value.</summary>
        public static Null<D> ofDynamic<D>(object obj)
        {
            if (obj == null || obj == Runtime.undefined) return default(Null<D>);
            if (obj is Null<D> n) return n;
            return new Null<D>(Runtime.genericCast<D>(obj), true);
        }

        /// <summary>The value boxed, or null when there is none.</summary>
        public object toDynamic() { return hasValue ? (object)value : null; }

        public static implicit operator Null<T>(T v) { return new Null<T>(v, true); }

        public override string ToString() { return hasValue ? Runtime.toString(value) : "null"; }
    }
}
