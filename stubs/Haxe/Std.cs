// Stand-in for the Haxe standard library (haxe.root): Std.string and Std.parseInt.
using System.Globalization;

namespace haxe.root
{
    public class Std
    {
        /// <summary>A value as Haxe prints it: null reads "null".</summary>
        public static string @string(object s) { return s == null ? "null" : global::haxe.lang.Runtime.toString(s); }

        /// <summary>
        /// The leading integer of a string (after spaces, with a sign, decimal or 0x hex); no value when it
        /// starts with no digit.
        /// </summary>
        public static global::haxe.lang.Null<int> parseInt(string x)
        {
            if (x == null) return default(global::haxe.lang.Null<int>);
            int i = 0;
            while (i < x.Length && char.IsWhiteSpace(x[i])) i++;
            bool neg = false;
            if (i < x.Length && (x[i] == '-' || x[i] == '+')) { neg = x[i] == '-'; i++; }
            bool hex = i + 1 < x.Length && x[i] == '0' && (x[i + 1] == 'x' || x[i + 1] == 'X');
            if (hex) i += 2;
            int start = i;
            long v = 0;
            while (i < x.Length)
            {
                int digit = hex ? HexDigit(x[i]) : (x[i] >= '0' && x[i] <= '9' ? x[i] - '0' : -1);
                if (digit < 0) break;
                v = unchecked(v * (hex ? 16 : 10) + digit);
                i++;
            }
            if (i == start) return default(global::haxe.lang.Null<int>);
            return new global::haxe.lang.Null<int>(unchecked((int)(neg ? -v : v)), true);
        }

        private static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }
}
