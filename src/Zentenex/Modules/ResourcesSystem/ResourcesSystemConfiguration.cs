/*
 * Stores resource build settings as a ScriptableObject that is fetched lazily from Resources by
 * its class name: scenes, bundle category lists, resource table cells, type-name lists and one
 * bundle path set per platform. GetBandlePaths picks the set for a platform. The platform recorded
 * in bundle_config.json under Application.streamingAssetsPath is read into SteamedAssetsBandlePath
 * by GetCurrentPlatformInSteamedAssets. ChangeCurrentPlatformInStreamedAssets writes it, keeping
 * the file's other keys.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Zentenex.Modules.ResourcesSystem
{
    public class ResourcesSystemConfiguration : ScriptableObject
    {
        private const string BundlesInfoFileName = "bundle_config.json";

        public enum Platform { Unknown, Ios, Android, Standalone_win }

        private static ResourcesSystemConfiguration _instance;

        public string version;

        public string[] BuildScenes;

        public string[] CategoryPrefabServerBundle;
        public string[] CategoryPrefabLocalBundle;

        [SerializeField]
        public ResourceTableCell[] ResourceTableCells;

        /// <summary>
        /// Type names are kept as strings; the last entry packs several names into one
        /// comma-separated string, unlike the others.
        /// </summary>
        public string[] AllTypesAsResourcesStr = new string[] {"AnimatorController",
                                                                "Material",
                                                                "Shader",
                                                                "AudioClip",
                                                                "AnimationClip",
                                                                "Font",
                                                                "Texture",
                                                                "Texture2D",
                                                                "GameObject",
                                                                "DataCategoryBase,ColorCategory,GameObjectCategory,MaterialCategory,SpriteCategory"};
        public string[] AllTypesUnUsed = new string[] {"AnimatorController",
                                                                "Material",
                                                                "Shader",
                                                                "AudioClip",
                                                                "AnimationClip",
                                                                "Font",
                                                                "Texture",
                                                                "Texture2D",
                                                                "GameObject",
                                                                "DataCategoryBase"};

        [Serializable]
        public struct BandlePath
        {
            public Platform CurrentPlatform;
            public string Sf1;
            public string Sf03;
            public string Sf05;
            public string Sf07;
            public string Uncategory;
        }

        /// <summary>
        /// Each path set is tagged with its platform when created; the streaming-assets set starts
        /// as Unknown and is retagged by the two platform methods below.
        /// </summary>
        public BandlePath SteamedAssetsBandlePath = new BandlePath { CurrentPlatform = Platform.Unknown };

        public BandlePath AndroidBandlePath = new BandlePath { CurrentPlatform = Platform.Android };
        public BandlePath IosBandlePath = new BandlePath { CurrentPlatform = Platform.Ios };
        public BandlePath WinBandlePath = new BandlePath { CurrentPlatform = Platform.Standalone_win };

        /// <summary>
        /// Resources.Load returns null when no asset of that name exists, so a missing asset makes
        /// every access retry the load and return null.
        /// </summary>
        public static ResourcesSystemConfiguration Instance
        {
            get
            {
                // If _instance hasn't been set yet, we grab it from the Resources folder (make sure to name your serialized file the exact same as the class).
                if (_instance == null)
                    _instance = Resources.Load<ResourcesSystemConfiguration>(typeof(ResourcesSystemConfiguration).Name);
                return _instance;
            }
        }

        /// <summary>
        /// Copies the matching struct into bundlePath, so edits to the result leave the stored
        /// field alone. Unknown gives a default struct with null strings and platform Unknown, and
        /// SteamedAssetsBandlePath is never chosen here.
        /// </summary>
        public void GetBandlePaths(Platform platform, out BandlePath bundlePath)
        {
            switch (platform)
            {
                case Platform.Android:
                    bundlePath = AndroidBandlePath;
                    break;
                case Platform.Ios:
                    bundlePath = IosBandlePath;
                    break;
                case Platform.Standalone_win:
                    bundlePath = WinBandlePath;
                    break;
                default:
                    bundlePath = new BandlePath();
                    break;
            }
        }

        /// <summary>
        /// Reads "current_platform" by enum name, so "Android" gives Platform.Android. A missing
        /// file, bad JSON, a missing key, or a name that the case-sensitive Enum.Parse rejects,
        /// such as "android", all give Unknown. Either way the result is stored in
        /// SteamedAssetsBandlePath.
        /// </summary>
        public Platform GetCurrentPlatformInSteamedAssets()
        {
            var newPlatform = Platform.Unknown;
            string filePath = string.Join("/", Application.streamingAssetsPath, BundlesInfoFileName);
            if (File.Exists(filePath))
            {
                try
                {
                    var jsonText = File.ReadAllText(filePath);
                    var jsonObject = JObject.Parse(jsonText);
                    newPlatform = (Platform)Enum.Parse(typeof(Platform), (string)jsonObject["current_platform"]);
                }
                catch
                {
                    newPlatform = Platform.Unknown;
                }
            }

            SteamedAssetsBandlePath.CurrentPlatform = newPlatform;
            return newPlatform;
        }

        /// <summary>
        /// Existing JSON is loaded so that keys other than "current_platform" survive; a missing or
        /// unreadable file starts from an empty object. File.CreateText then creates or truncates
        /// the file and the whole object is written.
        /// </summary>
        public void ChangeCurrentPlatformInStreamedAssets(Platform platform)
        {
            SteamedAssetsBandlePath.CurrentPlatform = platform;
            string filePath = string.Join("/", Application.streamingAssetsPath, BundlesInfoFileName);
            JObject jsonObject;
            try
            {
                var jsonText = File.ReadAllText(filePath);
                jsonObject = JObject.Parse(jsonText);
            }
            catch
            {
                jsonObject = new JObject();
            }
            using (var writer = File.CreateText(filePath))
            {
                jsonObject["current_platform"] = platform.ToString();
                writer.Write(jsonObject.ToString());
                writer.Close();
            }
        }
    }
}
