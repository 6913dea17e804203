/*
 * Orders strings by splitting each into a prefix and a trailing run of digits. Prefixes compare
 * ordinally, and on a tie the trailing numbers compare as numbers, so "item2" comes before
 * "item10". A shared Instance is created by the static constructor.
 */
using System.Collections.Generic;

namespace Zentenex.Helper.Comparers
{
    public class StringAndIntComparer : IComparer<string> {
        public static readonly StringAndIntComparer Instance;

        static StringAndIntComparer()
        {
            Instance = new StringAndIntComparer();
        }

        public int Compare(string left, string right) {  
            int leftInt;
            GetRightInt(ref left, out leftInt);

            int rightInt;
            GetRightInt(ref right, out rightInt);

            // Example: "a01" and "a1" both become prefix "a" and number 1, so they compare as
            // equal (0).
            int r = System.String.Compare(left, right, System.StringComparison.Ordinal);    
            return r == 0 ? leftInt.CompareTo(rightInt) : r;
        }

        /// <summary>
        /// Strips trailing digits from value and returns them as a number. Example: "abc042" gives
        /// 2·1 + 4·10 + 0·100 = 42, the walk stops at 'c', and value becomes "abc".
        /// </summary>
        static void GetRightInt(ref string value, out int priceInt)
        {
            priceInt = 0;
            int lvl = 1;
            
            var length = value.Length-1;

            while (length >= 0 )
            {
                // Subtracting '0' gives 0 to 9 only for the characters '0' to '9'; any other
                // character falls outside and stops the walk.
                int code = value[length] - '0';
                
                if (code >= 0 && code <= 9) {
                    priceInt += (int) code * lvl;
                    // A run of more than about nine digits goes past the int range.
                    lvl *= 10;
                    length--;
                }
                else
                {
                    break;
                }
            }

            // The whole string was digits, so the prefix is empty. Example: "123" gives "" and
            // 123.
            if (length == -1)
                value = string.Empty;

            // lvl still 1 means no digit was read, so value stays as it is.
            if (lvl == 1)
                return;

            value = value.Substring(0, length+1);
        }
    }
}
