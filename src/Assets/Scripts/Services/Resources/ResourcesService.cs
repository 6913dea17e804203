/*
 * Keeps the config path and one LocalizationCards object, built in Init, on the shared instance.
 * The static translation helpers all go through the Localization property, so Init must run before
 * any of them. Before that, the property throws ArgumentNullException.
 */
using System;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Modules.ResourcesSystem;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.Services.Resources
{
    /// <summary>
    /// singleton Class Service for configs and localization.
    /// </summary>
    public class ResourcesService : InstanceBase<ResourcesService>, IService
    {
        /// <summary>
        /// Handed to LocalConfigManager in Init before the localization object is built.
        /// </summary>
        [SerializeField] private string _configPath = "Config/";

        private LocalizationCards _localization;


        public static LocalizationCards Localization
        {
            get
            {
                if (Instance._localization == null)
                {
                    throw new ArgumentNullException(nameof(_localization), "Use metod before Init");
                }

                return Instance._localization;
            }
        }

        public void DestroyGameObject(GameObject go)
        {
            Destroy(go);
        }

        public override void Init()
        {
            // The path is set first because the LocalizationCards constructor loads its table
            // straight away.
            LocalConfigManager.SetConfigPath(_configPath);
            _localization = new LocalizationCards();
        }

        /// <summary>
        /// Translate String key
        /// </summary>
        public static string Translate(string key)
        {
            // Translated texts hold the two characters backslash and n, and these become real line
            // breaks here.
            return Localization.Translate(key).Replace("\\n", "\n");
        }

        /// <summary>
        /// Translate string and fromat as string.Format
        /// </summary>
        /// <param name="localizeKey">locale key</param>
        /// <param name="values">Parameters to translate</param>
        public static string LocalizeFormat(string localizeKey, params object[] values)
        {
            // The translated text is the format string, so a translation "Won {0}" with the value
            // 5 gives "Won 5". It goes through Translate, so line breaks are already replaced.
            return string.Format(Translate(localizeKey), values);
        }

        public static string TranslateDependence(string id, int value)
        {
            // Unlike Translate, this passes the result through without replacing escaped line
            // breaks.
            return Localization.TranslateDependence(id, value);
        }
    }
}
