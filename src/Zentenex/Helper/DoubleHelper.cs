/*
 * Parses decimal strings that may use either '.' or ',' as the separator. It tries the current
 * culture first and then swaps the separators. The overload that returns a value gives 0 when
 * every attempt fails, while the bool overload reports the failure.
 */
using System;
using System.Globalization;

namespace Zentenex.Helper
{
    public static class DoubleHelper
    {
        public static double ParseMonoSafe(string str)
        {
            double result=0;
            if (str.IndexOf(',')>=0)
            {
                // Commas become dots first. Example: in a culture that uses '.', "1,5" becomes
                // "1.5" and parses as 1.5.
                str = str.Replace(',', '.');
            }
            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
            {
                str = str.Replace('.', ',');
                // If the dot form fails, for example in a culture that uses ',', the dots go back
                // to commas and the default-style parse is tried. If that fails too, result stays
                // 0.
                double.TryParse(str, out result);
            }
            return result;
        }
        public static bool ParseMonoSafe(string str, out double result)
        {
            bool isSuccess=true;
            result = 0;
            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
            {
                // Second try swaps dots to commas. Example: in a culture that uses ',', "2.5"
                // fails first and then "2,5" gives 2.5.
                str = str.Replace('.', ',');
                if (!double.TryParse(str, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    str = str.Replace(',', '.');
                    // Last try turns every comma into a dot and uses the default style. On failure
                    // TryParse leaves result at 0.
                    if (!double.TryParse(str, out result))
                    {
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }
    }
}
