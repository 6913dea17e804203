/*
 * Loads translated strings for the device language from CSV tables through LocalConfigManager and
 * looks them up by key, ignoring case. The constructor waits until LocalConfigManager is
 * initialised. InitLogic then reads a mapping from Unity language names to locale file names and
 * calls SetLanguage with the system language. SetLanguage picks a file. ReloadLocalTable fills the
 * key-to-text table from it, and InitDependence fills a second table of number-dependent forms
 * from a companion file. Translate and TranslateDependence throw until this chain has run, and
 * return their input when nothing matches.
 */
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelsaVel.Localization
{
    public class Localization
    {
        private Dictionary<string, string> _activeLocale;
        private Dictionary<string, string> _languageToLocalisation;
        /// <summary>
        /// For each key, the value ranges and their text; together with the maximum table below it
        /// drives TranslateDependence.
        /// </summary>
        private Dictionary<string, List<DependenceValue>> _activeLocaleDependence;
        /// <summary>
        /// The largest MaxValue seen for each key, starting at 1; it is the cycle length
        /// TranslateDependence wraps values into.
        /// </summary>
        private Dictionary<string, int> _activeLocaleDependenceMaxValue;

        public string LanguageFile { get; private set; }

        public Localization()
        {
            // The file used until InitLogic picks one, and again by SetLanguage when the config
            // has neither the language nor a Default row.
            LanguageFile = "Localization - ru";
            if (!LocalConfigManager.IsInitialized)
                LocalConfigManager.OnInitialized += InitLogic;
            else
                InitLogic();
        }

        struct DependenceValue
        {
            public int MinValue, MaxValue;
            public string Translatevalue;
        }
        void InitLogic()
        {
            //Берём текущее имя языка
            _languageToLocalisation = new Dictionary<string, string>();
            var config = LocalConfigManager.LoadCSVTables("Locale/Config - LocalisationConfig");
            if (config.ContainsKey("local"))
            {
                var table = config["local"];
                if (table.ContainsKey("UnityId") && table.ContainsKey("FileName"))
                {
                    var unityId = table["UnityId"];
                    var fileName = table["FileName"];
                    // UnityId and FileName are parallel columns paired by row index. Extra rows in
                    // the longer column are ignored, and a repeated UnityId keeps its last file.
                    for (int i = 0; i < unityId.Count && i < fileName.Count; i++)
                        _languageToLocalisation[unityId[i]] = fileName[i];
                }
                else
                    SyrinoLogger.LogError("Incorect table local in Locale/Config - LocalisationConfig.csv need collumn UnityId and FileName");
            }
            else
                SyrinoLogger.LogError("Locale/Config - LocalisationConfig not exist or table local not exist");
            if (Debug.isDebugBuild)
                SyrinoLogger.LogError("Application.systemLanguage - " + Application.systemLanguage);

            // SystemLanguage.ToString gives enum names such as English, and these must match the
            // UnityId values.
            SetLanguage(Application.systemLanguage);
        }
        public void SetLanguage(SystemLanguage systemLanguage)
        {
            // Guards against calls made before InitLogic has created the mapping.
            if (_languageToLocalisation == null)
            {
                SyrinoLogger.LogError("Localisation not init yet");
                return;
            }
            string language = systemLanguage.ToString();
            if (_languageToLocalisation.ContainsKey(language))
                LanguageFile = _languageToLocalisation[language];
            else if (_languageToLocalisation.ContainsKey("Default"))
                LanguageFile = _languageToLocalisation["Default"];
            else
                LanguageFile = "Localization - ru";
            ReloadLocalTable();
        }
        private void InitDependence()
        {
            // The companion table is named after the language file plus a fixed suffix. Each row
            // is key, minimum, maximum and text, and keys are upper-cased like the main table.
            var uploadClip = (JArray)LocalConfigManager.Load("Locale/" + LanguageFile + "_value_ dependency", LocalConfigManager.TypeLoad.csv);
            _activeLocaleDependence = new Dictionary<string, List<DependenceValue>>();
            _activeLocaleDependenceMaxValue = new Dictionary<string, int>();
            for (var i = 0; i < uploadClip.Count; i++)
            {
                var row = ((JArray)uploadClip[i]).ToArrayString();
                var Id = row[0].ToUpper();
                var  min = int.Parse(row[1]);
                var max = int.Parse(row[2]);
                var translate = row[3];
                if(!_activeLocaleDependence.ContainsKey(Id))
                {
                    _activeLocaleDependence[Id] = new List<DependenceValue>();
                    // The maximum starts at 1, so the modulus in TranslateDependence is always at
                    // least 1.
                    _activeLocaleDependenceMaxValue[Id] = 1;
                }
                _activeLocaleDependence[Id].Add(new DependenceValue { MinValue = min, MaxValue = max, Translatevalue = translate });
                if (_activeLocaleDependenceMaxValue[Id] < max)
                    _activeLocaleDependenceMaxValue[Id] = max;
            }
        }
        private void ReloadLocalTable()
        {
            var uploadClip = (JArray)LocalConfigManager.Load("Locale/" + LanguageFile,
                LocalConfigManager.TypeLoad.csv);
            _activeLocale = new Dictionary<string, string>();
            for (var i = 0; i < uploadClip.Count; i++)
            {
                try
                {
                    var row = ((JArray)uploadClip[i]).ToArrayString();
                    // Rows with an empty first cell are skipped. A row that throws, such as a
                    // duplicate key on Add or a row with a single cell, is logged and skipped so
                    // the rest of the table still loads.
                    if (!string.IsNullOrEmpty(row[0]))
                    {
                        var Id = row[0].ToUpper();
                        var  value = row[1];
                        _activeLocale.Add(Id, value);
                    }
                }
                catch (Exception e)
                {
                    SyrinoLogger.LogError(e.Message + " Key:" + uploadClip[i][0] + " " + e.StackTrace);
                }
            }
            // The dependence tables are rebuilt after every main table load, so SetLanguage
            // switches both.
            InitDependence();
        }
        internal string TranslateDependence(string id, int value)
        {
            // Both tables stay null until the first ReloadLocalTable has finished.
            if (_activeLocaleDependence == null || _activeLocaleDependenceMaxValue== null)
                throw new ArgumentNullException("ActiveLocale", "Use metod before Init");
            var key = id.ToUpper().Trim();
            if (_activeLocaleDependence.TryGetValue(key, out var translate))
            {
                // The value is wrapped into 1..max. With ranges 1-1, 2-4 and 5-20 the maximum is
                // 20, so 21 maps to 1 and 40 maps to 20 rather than 0.
                var trueValue = value% _activeLocaleDependenceMaxValue[key];
                if (trueValue == 0)
                    trueValue = _activeLocaleDependenceMaxValue[key];
                for(var i = 0; i < translate.Count; i++)
                {
                    if (trueValue >= translate[i].MinValue && trueValue <= translate[i].MaxValue)
                        return translate[i].Translatevalue;
                }
            }
            // With no key or no matching range, the id is returned as given, not trimmed or
            // upper-cased.
            return id;
        }
        internal string Translate(string key)
        {
            if (_activeLocale == null)
                throw new ArgumentNullException("ActiveLocale", "Use metod before Init");
            string value;
            // The lookup key is trimmed and upper-cased to match the stored keys; a miss returns
            // the original key.
            string ser = key.ToUpper().Trim();
            if (_activeLocale.TryGetValue(ser, out value))
                return value;
            else
                return key;
        }
        public void SaveUnUsedKeys()
        {

        }
    }
}
