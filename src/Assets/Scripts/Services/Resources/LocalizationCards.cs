/*
 * Loads a CSV table once, at construction, and keeps the third column of every row after the first
 * as suffix names for large numbers. GetPostFix turns a group index into one of those names, or
 * into an exponent text when the index runs past the table.
 */
using Newtonsoft.Json.Linq;
using SelsaVel.Localization;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;

namespace Assets.Scripts.Services.Resources
{
    public class LocalizationCards : Localization
    {
        private string[] numbersDigitName;

        public LocalizationCards()
        {
            InitBigNumber();
        }


        private void InitBigNumber()
        {
            var table = (JArray)ResourcesSystem.LoadConfigByType("Locale/big_numbers - names", LocalConfigManager.TypeLoad.csv);

            if (table.Count == 0)
            {
                return;
            }

            // The first row is skipped, so a table of 5 rows gives 4 names, and row i lands at
            // index i - 1.
            numbersDigitName = new string[table.Count - 1];

            for (var i = 1; i < table.Count; i++)
            {
                numbersDigitName[i - 1] = (string)table[i][2];
            }
        }

        public string GetPostFix(int number)
        {
            if (number >= numbersDigitName.Length)
            {
                // An index past the table is shown as a power of ten three times the index: with 4
                // names, index 7 gives "E^21".
                return "E^" + number * 3;
            }
            
            if (number < 0)
            {
                return string.Empty;
            }

            return numbersDigitName[number];
        }
    }
}
