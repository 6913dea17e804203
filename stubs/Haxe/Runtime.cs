// Stand-in for the Haxe C# runtime (haxe.lang): Runtime, the undefined sentinel and the dynamic conversions, comparisons and calls of generated code.
using System;
using System.Globalization;
using System.Reflection;

namespace haxe.lang
{
    public class Runtime
    {
        /// <summary>Put in a function's object slot when the argument travels in the double slot.</summary>
        public static readonly object undefined = new UndefinedValue();

        private sealed class UndefinedValue { public override string ToString() { return "undefined"; } }

        public static bool toBool(object obj)
        {
            if (obj == null || obj == undefined) return false;
            if (obj is bool b) return b;
            return Convert.ToBoolean(obj, CultureInfo.InvariantCulture);
        }

        public static int toInt(object obj)
        {
            if (obj == null || obj == undefined) return 0;
            if (obj is int i) return i;
            if (obj is double d) return (int)d;
            if (obj is float f) return (int)f;
            return Convert.ToInt32(obj, CultureInfo.InvariantCulture);
        }

        public static double toDouble(object obj)
        {
            if (obj == null || obj == undefined) return 0.0;
            if (obj is double d) return d;
            return Convert.ToDouble(obj, CultureInfo.InvariantCulture);
        }

        /// <summary>Null stays null; booleans read "true"/"false" and whole numbers print without a fraction, as Haxe prints them.</summary>
        public static string toString(object obj)
        {
            if (obj == null) return null;
            if (obj is string s) return s;
            if (obj is bool b) return b ? "true" : "false";
            if (obj is double d) return (d == Math.Floor(d) && Math.Abs(d) < 1e15) ? ((long)d).ToString(CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture);
            if (obj is float f) return toString((double)f);
            if (obj is IFormattable fm) return fm.ToString(null, CultureInfo.InvariantCulture);
            return obj.ToString();
        }

        /// <summary>String concatenation where a null side reads "null".</summary>
        public static string concat(string s1, string s2) { return (s1 ?? "null") + (s2 ?? "null"); }

        /// <summary>Haxe equality: same reference, equal strings, equal numbers of any type, or equal values.</summary>
        public static bool eq(object v1, object v2)
        {
            if (ReferenceEquals(v1, v2)) return true;
            if (v1 == null || v2 == null) return false;
            if (v1 is string s1) return v2 is string s2 && string.Equals(s1, s2);
            if (IsNumber(v1) && IsNumber(v2)) return Convert.ToDouble(v1, CultureInfo.InvariantCulture) == Convert.ToDouble(v2, CultureInfo.InvariantCulture);
            if (v1.GetType().IsValueType) return v1.Equals(v2);
            return false;
        }

        /// <summary>Turns a dynamic value to T: the value itself when it is a T, the default for null, else a numeric or string conversion.</summary>
        public static T genericCast<T>(object obj)
        {
            if (obj is T t) return t;
            if (obj == null || obj == undefined) return default(T);
            return (T)castTo(obj, typeof(T));
        }

        /// <summary>Calls a method by name on an object through reflection, converting each argument to the parameter's type.</summary>
        public static object slowCallField(object obj, string field, global::haxe.root.Array args)
        {
            if (obj == null) throw HaxeException.wrap("Cannot call field " + field + " of null.");
            int n = args == null ? 0 : args.length;
            foreach (MethodInfo m in obj.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (m.Name != field || m.IsGenericMethodDefinition) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length < n) continue;
                object[] call = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) call[i] = castTo(i < n ? args[i] : null, ps[i].ParameterType);
                try { return m.Invoke(obj, call); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            throw HaxeException.wrap("Method not found: " + field);
        }

        internal static object castTo(object v, Type t)
        {
            if (v == undefined) v = null;
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Null<>))
            {
                Type inner = t.GetGenericArguments()[0];
                return Activator.CreateInstance(t, castTo(v, inner), true);
            }
            if (t == typeof(string)) return toString(v);
            if (t.IsEnum) return Enum.ToObject(t, v);
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t))
            {
                if (v is double d && (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte))) v = Math.Truncate(d);
                return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }
            return v;
        }

        private static bool IsNumber(object v)
        {
            return v is int || v is double || v is float || v is long || v is short || v is byte || v is uint || v is ulong || v is decimal;
        }
    }
}
