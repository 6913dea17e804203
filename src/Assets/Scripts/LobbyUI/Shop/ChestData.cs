/*
 * Builds shop chest display data, deriving each chest's parts count and uniqueness from the server
 * config's "ChestTypes" entry and picking a plural-form description key from them. The constructor
 * calls GetPartsCount and then GetChestDescription, which calls IsUnique itself. Both lookups scan
 * the first element of "ChestTypes" as a JObject whose property names are chest ids. Each lookup
 * repeats that scan, and nothing is cached between calls.
 */
using System.Collections.Generic;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.LobbyUI.Shop
{
    /// <summary>
    /// Read-only from outside after construction; Description is translated once in the constructor
    /// and stored as a plain string, so it keeps the language that was active at that moment.
    /// </summary>
    public struct ChestData
    {
        private const string ChestDescriptionSingleLocKey = "SHOP_CHEST_DESCRIPTION_SINGLE_FORM";
        private const string ChestDescriptionFewLocKey = "SHOP_CHEST_DESCRIPTION_FEW_FORM";
        private const string ChestDescriptionMultipleLocKey = "SHOP_CHEST_DESCRIPTION_MULTIPLE_FORM";
        private const string ChestDescriptionUniqueSingleLocKey = "SHOP_CHEST_DESCRIPTION_UNIQUE_SINGLE_FORM";
        private const string ChestDescriptionUniqueFewLocKey = "SHOP_CHEST_DESCRIPTION_UNIQUE_FEW_FORM";
        private const string ChestDescriptionUniqueMultipleLocKey = "SHOP_CHEST_DESCRIPTION_UNIQUE_MULTIPLE_FORM";

        public Product Product { get; private set; }
        public string Id { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public int PartsCount { get; private set; }
        public Sprite Sprite { get; private set; }
        public Color GradientColor { get; private set; }

        public ChestData(
            Product product, 
            string id, 
            string title,
            Sprite sprite,
            Color gradientColor)
        {
            var partsCount = GetPartsCount(id);
            var isUnique = IsUnique(id);

            Product = product;
            Id = id;
            Title = title;
            Description = GetChestDescription(id, partsCount);
            Sprite = sprite;
            GradientColor = gradientColor;
            PartsCount = partsCount;
        }

        /// <summary>
        /// Chooses one of six localization keys from the count band and uniqueness, then translates
        /// it. The bands are: 1 is single, 2 to 4 is few, and everything else is multiple,
        /// including 0 from a failed lookup and anything 5 or above. For example, 3 parts on a
        /// unique chest gives the unique few key.
        /// </summary>
        public static string GetChestDescription(string chestId, int partsCount)
        {
            var key = string.Empty;
            var isUnique = IsUnique(chestId);

            if (partsCount == 1)
            {
                key = isUnique ? ChestDescriptionUniqueSingleLocKey : ChestDescriptionSingleLocKey;
            }
            else if (partsCount > 1 && partsCount < 5)
            {
                key = isUnique ? ChestDescriptionUniqueFewLocKey : ChestDescriptionFewLocKey;
            }
            else
            {
                key = isUnique ? ChestDescriptionUniqueMultipleLocKey : ChestDescriptionMultipleLocKey;
            }

            return ResourcesService.Translate(key);
        }

        /// <summary>
        /// Returns the "parts" value of the entry whose property name matches chestId exactly. It
        /// returns 0 when the config manager isn't initialized, "ChestTypes" is absent or no entry
        /// matches. Because 0 is the failure signal, a configured value of 0 is also logged as an
        /// error.
        /// </summary>
        public static int GetPartsCount(string chestId)
        {
            var count = 0;
            if (InstanceBase<Config.ConfigManager>.IsInitialized
                && InstanceBase<Config.ConfigManager>.Instance.ServerConfigs.ContainsKey("ChestTypes"))
            {
                // Only the first element of the "ChestTypes" array is searched; its property names
                // are the chest ids.
                var serverConfigRoot = (JObject)InstanceBase<Config.ConfigManager>.Instance.ServerConfigs["ChestTypes"][0];
                var allchestProperies = new List<JProperty>(serverConfigRoot.Properties());
                foreach (var chestProperty in allchestProperies)
                {
                    if (chestProperty.Name == chestId)
                    {
                        count = (int)chestProperty.Value["parts"];
                        break;
                    }
                }
            }

            if (count == 0)
            {
                FullLogs.LogError("parse_chest_parts_count_error", $"ShopChestView::Can't get parts count of {chestId}");
            }

            return count;
        }

        /// <summary>
        /// Uses the same scan as GetPartsCount. A chest is unique only when its "type" text equals
        /// "unique" exactly, case-sensitive, and the result is false whenever the config or the
        /// entry is missing.
        /// </summary>
        private static bool IsUnique(string chestId)
        {
            var isUnique = false;
            if (InstanceBase<Config.ConfigManager>.IsInitialized
                && InstanceBase<Config.ConfigManager>.Instance.ServerConfigs.ContainsKey("ChestTypes"))
            {
                var serverConfigRoot = (JObject)InstanceBase<Config.ConfigManager>.Instance.ServerConfigs["ChestTypes"][0];
                var allchestProperies = new List<JProperty>(serverConfigRoot.Properties());
                foreach (var chestProperty in allchestProperies)
                {
                    if (chestProperty.Name == chestId)
                    {
                        isUnique = chestProperty.Value["type"].ToString() == "unique";
                        break;
                    }
                }
            }
                
            return isUnique;
        }
    }
}
