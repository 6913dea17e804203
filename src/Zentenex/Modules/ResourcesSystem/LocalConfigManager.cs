/*
 * Caches config texts and their version numbers on disk under the persistent data path, and finds
 * config text for the loaders. Init reads the name=version index and then each listed file from
 * the configs folder. SetFileByName updates memory and writes the text at once, but the index is
 * written only by SaveVersionFile on quit, pause or focus change. The static loaders ask
 * ServerResourcesManager for a text asset first, fall back to Unity Resources under ConfigPath,
 * and pass the text to the CSV or JSON parser.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Zentenex.Modules.ResourcesSystem
{
    public class LocalConfigManager : InstanceBase<LocalConfigManager>
    {
        public enum TypeLoad
        {
            csv,
            json
        }

        #region Var

        private string _pathConfigs;
        private Dictionary<string, int> _fileToVersion;
        private Dictionary<string, string> _configs;

        #endregion

        #region Properties
        /// <summary>
        /// Prefix joined to config names for both the server and the Resources lookups; it is set
        /// through SetConfigPath.
        /// </summary>
        static public string ConfigPath { get; private set; }

        #endregion

        public override void Init()
        {
            _fileToVersion = new Dictionary<string, int>();
            _configs = new Dictionary<string, string>();

            var pathVer = Application.persistentDataPath + "/versionConfigs.data";
            _pathConfigs = Application.persistentDataPath + "/configs/";

            // A missing index leaves both caches empty. Any read error is logged, and whatever was
            // parsed before the error stays.
            if (File.Exists(pathVer))
            {
                try
                {
                    var reader = new StreamReader(pathVer);
                    while (!reader.EndOfStream)
                    {
                        var st = reader.ReadLine();
                        var vl = st.Split('=');
                        int ver;

                        // Lines without exactly one '=' or with a non-integer version are skipped,
                        // and a repeated name keeps its last version.
                        if(vl.Length == 2 && int.TryParse(vl[1], out ver))
                        {
                            _fileToVersion[vl[0]] = ver;
                        }
                    }
                    reader.Close();
                    
                    // Iterates a copy so that entries can be removed. A listed name with no file
                    // under configs is dropped from the index.
                    foreach(var i in _fileToVersion.ToList())
                    {
                        string path = _pathConfigs + i.Key;
                        if(File.Exists(path))
                        {
                            _configs[i.Key] =File.ReadAllText (path);
                        }
                        else
                        {
                            _fileToVersion.Remove(i.Key);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    SyrinoLogger.LogError("LocalConfigManager:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the text only when both caches have the name; otherwise it returns an empty
        /// string with version 0.
        /// </summary>
        public string GetFileByName(string fname, out int version)
        {
            version = 0;
            if (_fileToVersion.ContainsKey(fname) && _configs.ContainsKey(fname))
            {
                version = _fileToVersion[fname];
                return _configs[fname];
            }

            return string.Empty;
        }

        /// <summary>
        /// The new version is held only in memory until the next SaveVersionFile.
        /// </summary>
        public void SetFileByName(string fname, string file, int version)
        {
            _fileToVersion[fname] = version;
            _configs[fname] = file;

            if(!Directory.Exists(_pathConfigs))
                Directory.CreateDirectory(_pathConfigs);

            File.WriteAllText(_pathConfigs+ fname, file);
        }

        private void SaveVersionFile()
        {
            if(_fileToVersion == null)
            {
                SyrinoLogger.LogError("LocalConfigManager: _fileToVersion == null");
                return;
            }

            var path = Application.persistentDataPath + "/versionConfigs.data";
            try
            {
                var writer = new StreamWriter(path);
                foreach (var i in _fileToVersion)
                    writer.WriteLine(i.Key + "=" + i.Value);
                writer.Close();
            }
            catch (System.Exception ex)
            {
                SyrinoLogger.LogError("LocalConfigManager:" + ex.Message);
            }
        }

        private void OnApplicationQuit()
        {
            SaveVersionFile();
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause) SaveVersionFile();
        }

        /// <summary>
        /// Saves when the argument is false, the opposite test to OnApplicationPause.
        /// </summary>
        private void OnApplicationFocus(bool pause)
        {
            if (!pause) SaveVersionFile();
        }

        public static JToken Load(string path, TypeLoad typeLoad)
        {
            var file = GetFileByVersion(path, typeLoad);
            return LoadData(file, typeLoad);
        }

        /// <summary>
        /// Any value other than csv or json throws.
        /// </summary>
        private static JToken LoadData(string text, TypeLoad typeLoad)
        {
            switch (typeLoad)
            {
                case TypeLoad.csv:
                    return CsvHelper.LoadData(text);
                case TypeLoad.json:
                    return JsonHelper.LoadData(text);
                default:
                    throw new System.Exception("Unknown TypeLoad error");
            }
        }

        public static readonly string[] NewLines = { "\r\n", "\n" };

        public static Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>>
            LoadCSVTables(string configName)
        {
            var file = GetFileByVersion(configName, TypeLoad.csv);
            return CsvHelper.LoadDatas(file);
        }

        /// <summary>
        /// Reads only from Resources and skips ServerResourcesManager. A missing asset makes the
        /// .text access throw NullReferenceException.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<string>>>
            LoadCSVTablesRessOnly(string configName)
        {
            string path = ConfigPath + configName;
            var file = Resources.Load<TextAsset>(path).text;
            return CsvHelper.LoadDatas(file);
        }

        internal static void SetConfigPath(string configPath)
        {
            ConfigPath = configPath;
        }

        public static string GetFileByVersion(string configName, out int version)
        {
            return GetFileByVersionUnity(configName, out version);
        }

        /// <summary>
        /// When StaticConfigPath is set, the file read is configName plus the enum name as its
        /// extension, such as "items.csv", resolved like any other path by File.ReadAllText.
        /// StaticConfigPath itself is only tested and is not part of that path.
        /// </summary>
        static string GetFileByVersion(string configName, TypeLoad typeLoad)
        {
            if (!string.IsNullOrEmpty(ResourcesSystem.StaticConfigPath))
            {
                var text = configName + "."+ typeLoad.ToString();
                return File.ReadAllText(text);
            }
            return GetFileByVersionUnity(configName, typeLoad);
        }

        /// <summary>
        /// Text from the server wins and brings its own version. Otherwise Resources is tried and
        /// version becomes 1000000000 whether or not the asset exists. When neither source has the
        /// file, an error is logged and null is returned.
        /// </summary>
        static string GetFileByVersionUnity(string configName, out int version)
        {
            string path = ConfigPath + configName;
            var text = ServerResourcesManager.GetTextAsset(path, out version);

            if (text == null)
            {
                var file = Resources.Load<TextAsset>(path);
                version = 1000000000;
                if (file == null)
                {
                    SyrinoLogger.LogError(string.Format("ConfingManager:: GetFileByVersion() Error: Text file with name \"{0}\" not found", configName));
                }
                else
                {
                    text = file.text;
                }
            }
            
            return text;
        }

        /// <summary>
        /// Same lookup as above, with the version discarded.
        /// </summary>
        static string GetFileByVersionUnity(string configName, TypeLoad typeLoad)
        {
            string path = ConfigPath + configName;
            int los;
            var text = ServerResourcesManager.GetTextAsset(path, out los);

            if (text == null)
            {
                var file = Resources.Load<TextAsset>(path);
                if (file == null)
                {
                    SyrinoLogger.LogError(string.Format("ConfingManager:: GetFileByVersion() Error: Text file with name \"{0}\" not found", configName));
                }
                else
                {
                    text = file.text;
                }
            }

            return text;
        }

        /// <summary>
        /// Writes a line-based format: the table count, then for each table its name and row count,
        /// then for each row its key, its value count and each value on its own line. Example: one
        /// table "a" with row "r" holding "x" and "y" writes 1, a, 1, r, 2, x, y.
        /// </summary>
        public static void SaveSimpleTable(string s, Dictionary<string, Dictionary<string, List<string>>> city)
        {
            StreamWriter sw = new StreamWriter(s);
            sw.WriteLine(city.Keys.Count);
            foreach (var keyValuePair in city)
            {
                sw.WriteLine(keyValuePair.Key);
                sw.WriteLine(keyValuePair.Value.Keys.Count);
                foreach (var value in keyValuePair.Value)
                {
                    sw.WriteLine(value.Key);
                    sw.WriteLine(value.Value.Count);
                    for (int i = 0; i < value.Value.Count; i++)
                    {
                        sw.WriteLine(value.Value[i]);
                    }
                }
            }

            sw.Close();
        }
    }
}
