/*
 * Shortens a decimal number string to at most four significant digits with a comma separator, plus
 * a magnitude postfix from the localization service, keeping a leading '-' or '+'. GetMoneyString
 * and GetMoneyPostfix each first pass the string through CastFromDouble, which turns scientific
 * notation or a fractional string into integer digits and a digit count. That count then decides
 * how many digits stand before the comma and which postfix index is requested. Strings of three
 * digits or fewer come back unchanged with no postfix.
 */
using Assets.Scripts.Services.Resources;
using System;

namespace Assets.Scripts.Services
{
    public static class BigNumberToShortString
    {
        private static readonly int _maxTextSymbolCount = 4;
        private static string[] _splitGetMoneyStringE = new string[] { "E+", "E-" };
        private static char[] _splitGetMoneyStringChar = new char[] { '.', ',' };

        /// <summary>
        /// The sign is cut off before formatting because the digit count drives both the comma
        /// placement and the postfix; e.g. "-1500" formats "1500" to "1,5" and becomes "-1,5" plus
        /// postfix 0.
        /// </summary>
        public static string GetCompleteFormattedString(this string template)
        {
            bool hasSign = template.Length > 0 && (template[0] == '-' || template[0] == '+');
            string unsigned = !hasSign ? template : template.Remove(0, 1);
            string result = GetMoneyString(unsigned) + GetMoneyPostfix(unsigned);
            if (hasSign)
            {
                result = template[0] + result;
            }
            return result;
        }

        public static string GetMoneyString(string moneyStr)
        {
            int lenght = moneyStr.Length;
            if (lenght <= 21)
            {
                moneyStr = CastFromDouble(moneyStr, out lenght);
            }
            if (lenght <= 3)
            {
                return moneyStr;
            }
            // lenght is at least 4 here, so this pads to four characters; it matters when
            // CastFromDouble returned fewer digits than the count, e.g. "15" for an 11-digit value
            // becomes "1500".
            moneyStr = moneyStr.PadRight(Math.Min(lenght, _maxTextSymbolCount), '0');
            int symbolLimit = _maxTextSymbolCount;
            int length = moneyStr.Length;
            int maxTextSymbolCount = (symbolLimit > length ? moneyStr.Length : _maxTextSymbolCount);
            string text = moneyStr.Substring(0, maxTextSymbolCount);
            // The comma goes after lenght % 3 leading digits, or 3 when that is zero: for
            // "1234567" (7 digits) the text "1234" becomes "1,234".
            int groupSize = lenght % 3;
            if (groupSize == 0)
            {
                groupSize = 3;
            }
            if (text.Length >= groupSize)
            {
                text = text.Insert(groupSize, ",");
            }
            // Trailing zeros are dropped and a bare trailing comma removed, so "1000" goes "1,000"
            // to "1,", then "1".
            text = text.TrimEnd(new char[] { '0' });
            if (text[text.Length - 1] == ',')
            {
                text = text.Remove(text.Length - 1);
            }
            else if (groupSize == 1 && text.Length == _maxTextSymbolCount + 1)
            {
                // With one leading digit and nothing trimmed, only two decimals are kept: "1,234"
                // becomes "1,23".
                text = text.Remove(text.Length - 1);
            }
            return text;
        }

        public static string GetMoneyPostfix(string moneyStr)
        {
            int lenght = moneyStr.Length;
            if (lenght <= 21)
            {
                CastFromDouble(moneyStr, out lenght);
            }
            if (lenght <= 3)
            {
                return string.Empty;
            }
            // The postfix index is (digits - 1) / 3 - 1: 4 to 6 digits give 0, 7 to 9 give 1, and
            // 11 digits give 2.
            return ResourcesService.Localization.GetPostFix((lenght - 1) / 3 - 1);
        }

        /// <summary>
        /// Returns the integer digits of moneyStr and, through lenght, the number of digits of its
        /// integer value; plain digit strings come back as they are. The exponent is the number
        /// parsed after E+ or E-, and fractional digits beyond it are dropped. Example "1.5E+10":
        /// exponent 10, mantissa parts "1" and "5"; 10 exceeds the one fractional digit, so the
        /// result is "15" with lenght 10 - 1 + 2 = 11.
        /// </summary>
        private static string CastFromDouble(string moneyStr, out int lenght)
        {
            string[] exponentParts = moneyStr.Split(_splitGetMoneyStringE, StringSplitOptions.RemoveEmptyEntries);
            string[] mantissaParts = exponentParts[0].Split(_splitGetMoneyStringChar, StringSplitOptions.RemoveEmptyEntries);
            if (exponentParts.Length == 1 && mantissaParts.Length == 1)
            {
                lenght = moneyStr.Length;
                return moneyStr;
            }
            lenght = 0;
            if (exponentParts.Length > 1 && !int.TryParse(exponentParts[1], out lenght))
            {
                lenght = 0;
            }
            moneyStr = mantissaParts[0];
            if (mantissaParts.Length <= 1)
            {
                lenght = lenght + moneyStr.Length;
            }
            else if (lenght <= 0)
            {
                // Without an exponent, a fractional string such as "12.5" keeps only "12" and
                // counts 2 digits.
                lenght = moneyStr.Length;
            }
            else if (lenght <= mantissaParts[1].Length)
            {
                // When the exponent fits inside the fractional digits, that many are kept:
                // "1.25E+1" gives "12" with 2 digits.
                moneyStr = moneyStr + mantissaParts[1].Substring(0, lenght);
                lenght = moneyStr.Length;
            }
            else
            {
                lenght = lenght - mantissaParts[1].Length;
                moneyStr = moneyStr + mantissaParts[1];
                lenght = lenght + moneyStr.Length;
            }
            return moneyStr;
        }
    }
}
