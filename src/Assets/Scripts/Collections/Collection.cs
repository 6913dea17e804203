/*
 * Describes one collection from the server config: its items by id (also kept as an array), the
 * reward items granted on completion, and a condition string. ConditionMessage turns that
 * condition into translated text the first time it is read and caches the result. ContainsKey
 * answers whether an id belongs to either the items or the rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;


namespace Assets.Scripts.Collections
{
    public struct Collection
    {
        /// <summary>
        /// Both "&amp;&amp;" and "||" act only as separators, so each clause is listed in the
        /// message whichever operator joins it.
        /// </summary>
        private static readonly string[] _coditionSplit = new[] {"&&", "||"};

        public readonly string Key;
        public readonly string Title;
        public readonly string Condition;
        public readonly Dictionary<string, CollectionItem> Items;
        public readonly CollectionItem[] ItemsArray;
        public readonly CollectionItem[] RewardItems;

        private string _conditionMessage;


        public Collection(string key, string title, string condition, Dictionary<string, CollectionItem> items, CollectionItem[] rewardItems)
        {
            Key = key;
            Title = title;
            Items = items;
            Condition = condition;
            // A snapshot of the values at construction. Entries added to Items later are not
            // reflected here.
            ItemsArray = Items.Values.ToArray();
            RewardItems = rewardItems;
            _conditionMessage = null;
        }


        public string ConditionMessage
        {
            get
            {
                // Null marks "not built yet". An empty message is not null, so it is not rebuilt
                // on later reads.
                if (_conditionMessage == null)
                    GenerateConditionMessage();
                return _conditionMessage;
            }
        }

        private void GenerateConditionMessage()
        {
            // Example: "league >= 3 && chips >= 5000" splits into "league >= 3 " and " chips >=
            // 5000", which then split on ">=" into trimmed pairs such as ("league", "3").
            string[] conditions = Condition.Split(_coditionSplit, StringSplitOptions.RemoveEmptyEntries);

            var builder = new StringBuilder();
            var filter = new[] {">="};

            foreach (string condition in conditions)
            {
                string[] pair = condition.Split(filter, StringSplitOptions.RemoveEmptyEntries);

                // A clause without ">=", such as the default "true", yields a single part and adds
                // nothing. A clause whose right side is not a whole number is skipped as well.
                if (pair.Length > 1)
                {
                    string first = pair[0].Trim();
                    string second = pair[1].Trim();
                    long count;

                    if (!long.TryParse(second, out count))
                        continue;

                    switch (first)
                    {
                        case "league":

                            builder.Append(ResourcesService.Translate("COLLECTION_CONDITION_LEAGUE_MIN"));
                            builder.Append(' ');
                            // The translation key is built from the trimmed number text, so
                            // "league >= 3" looks up the key ending in "_3".
                            builder.Append(ResourcesService.Translate("COLLECTION_CONDITION_LEAGUE_NAME_" + second));
                            builder.Append('\n');
                            break;

                        case "chips":
                            // The chips threshold is formatted from the original text, not from
                            // the parsed number.
                            builder.Append(string.Format(ResourcesService.Translate("COLLECTION_CONDITION_CHIPS_MIN"),BigNumberToShortString.GetCompleteFormattedString(second)));
                            builder.Append('\n');
                            break;
                    }
                }
            }

            // Drops the newline added after the last clause.
            if (builder.Length > 0)
                builder.Length--;

           _conditionMessage = builder.ToString();
        }


        /// <summary>
        /// Checks the dictionary first. Reward items are only in an array, so they are found by a
        /// linear scan of their keys.
        /// </summary>
        public bool ContainsKey(string id)
        {
            if (Items.ContainsKey(id))
                return true;

            for (int i = 0; i < RewardItems.Length; i++)
            {
                if (RewardItems[i].Key == id)
                    return true;
            }

            return false;
        }
    }
}
