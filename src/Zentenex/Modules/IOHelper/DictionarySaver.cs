/*
 * Keeps three separate keyed stores: text values, whole numbers held as long, and doubles. It can
 * save them to a plain line-based text file or to a JSON object. The path constructor loads the
 * file at once if it exists. Save writes the sections as strings, then ints, then doubles, and
 * TryLoadUnity reads them back in that same order, so the two must change together. Callers use
 * the public getters and setters, or the explicit ISmartHashtable members that forward to them.
 * Add merges another saver without touching keys that are already present.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zentenex.Helper;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zentenex.Modules.IOHelper
{
    public class DictionarySaver:ISmartHashtable
    {
        private Dictionary<string, string> _stringDict;
        private Dictionary<string, double> _doubleDict;
        private Dictionary<string, long> _intDict;
        /// <summary>
        /// True only when the file existed at construction time, even if reading it then failed.
        /// </summary>
        private bool _load = false;
        private string _path = null;

        /// <summary>
        /// This constructor leaves the path null, so Save has no file to write; the failure is
        /// caught and only logged, and such an instance is persisted through ToJson and FromJson
        /// instead.
        /// </summary>
        public DictionarySaver()
        {
            _stringDict = new Dictionary<string, string>();
            _doubleDict = new Dictionary<string, double>();
            _intDict = new Dictionary<string, long>();
        }

        /// <summary>
        /// If no file exists at the path, all three stores start empty, and a later Save creates
        /// the file there.
        /// </summary>
        public DictionarySaver(string path)
        {
               
            _stringDict = new Dictionary<string, string>();
            _doubleDict = new Dictionary<string, double>();
            _intDict = new Dictionary<string, long>();

            _path = path;
            _load = false;
            bool fd = File.Exists(_path);
      
            if (fd)
            {
                _load = true;
                TryLoadUnity();
            }
        }

        /// <summary>
        /// Reports that a file was found, not that it parsed.
        /// </summary>
        public bool CanLoad()
        {
            return _load;
        }

        public bool isEmpty
        {
            get
            {
                return _stringDict.Count == 0 && _doubleDict.Count == 0 && _intDict.Count == 0;
            }
        }

        public void Clear()
        {
            _stringDict.Clear();
            _doubleDict.Clear();
            _intDict.Clear();
        }

        private void TryLoadUnity()
        {
            try
            {
                StreamReader reader = new StreamReader(_path);

                // A missing count line counts as zero, so a truncated file leaves the remaining
                // sections empty.
                int length = int.Parse(reader.ReadLine() ?? "0");
                for (int i = 0; i < length; i++)
                {
                    string id = reader.ReadLine();
                    string val = reader.ReadLine();
                    // An empty key skips the entry, but its value line has already been read,
                    // which keeps later pairs aligned.
                    if(string.IsNullOrEmpty(id)) continue;
                    string lower = val.ToLower();
                    // The text NaN or null, in any letter case, is stored as "0".
                    _stringDict[id] = lower == "nan" || lower == "null" ? "0" : val;
                }
            
                string lenStr = reader.ReadLine();
                length = int.Parse(lenStr ?? "0");
                for (int i = 0; i < length; i++)
                {
                    string id = reader.ReadLine();
                    string val = reader.ReadLine(); 
                    if(string.IsNullOrEmpty(id)) continue;
                    _intDict[id] = long.Parse(val ?? "0");
                }

                length = int.Parse(reader.ReadLine() ?? "0");
                for (int i = 0; i < length; i++)
                {
                    string id = reader.ReadLine();
                    string val = reader.ReadLine();
                    if(string.IsNullOrEmpty(id)) continue;
                    _doubleDict[id] = DoubleHelper.ParseMonoSafe(val ?? "0");
                }

                reader.Close();
            }

            catch(Exception e)
            {
                SyrinoLogger.LogError(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// The three stores are independent, so the same key can hold different values as a string,
        /// int and double; a key missing from this store returns def.
        /// </summary>
        public long GetInt(string v, long def)
        {
            long res;
            bool fd = _intDict.TryGetValue(v, out res);
            if (fd)
            {
                return res;
            }
            return def;
        }

        double ISmartHashtable.GetDouble(string v, double def)
        {
            return GetDouble(v, def);
        }

        string ISmartHashtable.GetString(string v, string def)
        {
            return GetString(v, def);
        }

        void ISmartHashtable.SetString(string id, string v)
        {
            SetString(id, v);
        }

        void ISmartHashtable.SetInt(string id, int v)
        {
            SetInt(id, v);
        }

        void ISmartHashtable.SetInt(string id, long v)
        {
            SetInt(id, v);
        }

        void ISmartHashtable.SetDouble(string id, double v)
        {
            SetDouble(id, v);
        }

        long ISmartHashtable.GetInt(string v, long def)
        {
            return GetInt(v, def);
        }

        public double GetDouble(string v, double def)
        {
            double res;
            bool fd = _doubleDict.TryGetValue(v, out res);
            if (fd)
            {
                return res;
            }
            return def;
        }

        public string GetString(string v, string def)
        {
            string res;
            bool fd = _stringDict.TryGetValue(v, out res);
            if (fd)
            {
                return res;
            }
            return def;
        }
   
        public void SetString(string id, string v)
        {
            if(_stringDict != null)
                _stringDict[id] = v;
        }
      
        /// <summary>
        /// The int value is widened and stored in the same long store that GetInt reads.
        /// </summary>
        public void SetInt(string id, int v)
        {
            if(_intDict != null)
                _intDict[id] = v;
        }
        
        public void SetInt(string id, long v)
        {
            if (_intDict != null)
                _intDict[id] = v;
        }

        public void SetDouble(string id, double v)
        {
            if (_doubleDict != null)
                _doubleDict[id] = v;
        }

        /// <summary>
        /// Overwrites the whole file; any IO error is logged rather than thrown.
        /// </summary>
        public void Save()
        {
            try
            {
                StreamWriter fs = new StreamWriter(_path);

                fs.WriteLine(_stringDict.Keys.Count);
                foreach (var v in _stringDict.Keys)
                {
                    fs.WriteLine(v);
                    // Line breaks are turned into spaces so each value stays on one line; "a\r\nb"
                    // is written as "a b". A null value writes an empty line and reloads as an
                    // empty string.
                    fs.WriteLine(_stringDict[v]?.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));
                }

                fs.WriteLine(_intDict.Keys.Count);
                foreach (var v in _intDict.Keys)
                {
                    fs.WriteLine(v);
                    fs.WriteLine(_intDict[v]);
                }

                fs.WriteLine(_doubleDict.Keys.Count);
                foreach (var v in _doubleDict.Keys)
                {
                    fs.WriteLine(v);
                    fs.WriteLine(_doubleDict[v]);
                }

                fs.Close();
            }

            catch (Exception e)
            {
                SyrinoLogger.LogError(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Produces an object of the form {"stringDict":{...},"intDict":{...},"doubleDict":{...}},
        /// which FromJson reads back.
        /// </summary>
        public JObject ToJson()
        {
            var jObject = new JObject
            {
                ["stringDict"] = DicToJson(_stringDict),
                ["intDict"] = DicToJson(_intDict),
                ["doubleDict"] = DicToJson(_doubleDict)
            };

            return jObject;
        }

        /// <summary>
        /// Merges into the current stores: keys present in the JSON overwrite existing values,
        /// other keys stay. A section that is missing or is not an object is skipped.
        /// </summary>
        public void FromJson( JObject saveJson)
        {
            JsonToDicString(saveJson["stringDict"] as JObject, _stringDict);
            JsonToDic(saveJson["intDict"] as JObject, _intDict);
            JsonToDic(saveJson["doubleDict"] as JObject, _doubleDict);
        }

        private void JsonToDic<T>(JObject values, Dictionary<string, T> dic)
        {
            if (values == null)
            {
                return;
            }

            foreach (var keyValue in values)
            {
                // ToObject converts each token to the store's value type and throws if it cannot.
                dic[keyValue.Key] = keyValue.Value.ToObject<T>();
            }
        }

        private void JsonToDicString(JObject values, Dictionary<string, string> dic)
        {
            if (values == null)
            {
                return;
            }

            foreach (var keyValue in values)
            {
                dic[keyValue.Key] = keyValue.Value.ToString();
                // Applies the same NaN and null to "0" rule as the file loader.
                string value = (dic[keyValue.Key] ?? "0").ToLower();
                if (value == "nan" || value == "null")
                {
                    dic[keyValue.Key] = "0";
                }
            }
        }

        private static JObject DicToJson<T>( Dictionary<string, T> dic)
        {
            JObject values = new JObject();
            foreach (var pair in dic)
            {
                values[pair.Key] = new JValue(pair.Value);
            }
            return values;
        }

        /// <summary>
        /// Existing keys win and only missing keys are copied. If this saver has score=5 and the
        /// other has score=9 and level=2, score stays 5 and level=2 is added.
        /// </summary>
        public void Add(DictionarySaver any)
        {
            foreach (var item in any._doubleDict)
            {
                if (!_doubleDict.ContainsKey(item.Key))
                    _doubleDict.Add(item.Key, item.Value);
            }
            foreach (var item in any._intDict)
            {
                if (!_intDict.ContainsKey(item.Key))
                    _intDict.Add(item.Key, item.Value);
            }
            foreach (var item in any._stringDict)
            {
                if (!_stringDict.ContainsKey(item.Key))
                    _stringDict.Add(item.Key, item.Value);
            }
        }
    }
}
