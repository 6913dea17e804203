using System.Collections;
using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zentenex.Architecture.BaseClasses;

namespace Assets.Scripts.Config
{
    /// <summary>
    /// Applies the connection settings of a server to ConfigManager.LocalConfigs. The settings
    /// ship with the app as the text asset Config/ConnectSettings (src/Resources/Config/
    /// ConnectSettings.json): one JSON object per ServerType name.
    /// The file is read again on each update, so a changed maintenance flag is seen.
    /// </summary>
    public class ConnectSettingsManager : InstanceBase<ConnectSettingsManager>
    {
        private const string SettingsAsset = "Config/ConnectSettings";

        /// <summary>
        /// Reads the settings, fills LocalConfigs and ends on the next frame.
        /// </summary>
        public IEnumerator UpdateSettings(ServerType serverType)
        {
            var settings = ReadSettings(serverType);
            var configs = InstanceBase<ConfigManager>.Instance.LocalConfigs;

            configs.Host = settings.Value<string>("Host");
            configs.ConnectionUri = settings.Value<string>("ConnectionUri");
            configs.ImageServerUrl = settings.Value<string>("ImageServerUrl");
            configs.GameRecordUri = settings.Value<string>("GameRecordUri");
            configs.IsWorkOnServer = settings.Value<bool>("IsWorkOnServer");
            configs.MinimumVersion = settings.Value<string>("MinimumVersion");

            yield return null;
        }

        /// <summary>
        /// The settings object of the server; throws when the asset or the server is missing.
        /// </summary>
        internal static JObject ReadSettings(ServerType serverType)
        {
            var asset = Resources.Load<TextAsset>(SettingsAsset);
            if (asset == null)
                throw new UnityException("ConnectSettingsManager:: settings asset not found: " + SettingsAsset);

            var settings = JObject.Parse(asset.text)[serverType.ToString()] as JObject;
            if (settings == null)
                throw new UnityException("ConnectSettingsManager:: no settings for server " + serverType);

            return settings;
        }
    }
}
