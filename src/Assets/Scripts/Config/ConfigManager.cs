using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Multiplayer.Service;
using Assets.Scripts.UI.Views.UIPool;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.Config
{
    /// <summary>
    /// Holds the configs: the chosen server's connection settings (LocalConfigs), the navigation
    /// maps and the configs the game server sends on LoadConfig (ServerConfigs). Initialization
    /// completes when the server configs have arrived, so Execute callbacks can read them.
    /// </summary>
    public class ConfigManager : InstanceBase<ConfigManager>
    {
        /// <summary>
        /// Keys of ServerConfigs.
        /// </summary>
        public static class ServerKeys
        {
            public const string NotificationsShowTime = "NotificationsShowTime";
        }

        private static readonly string[] NavigationMapNames =
        {
            NavigationMapName.PreloaderNavigationMap,
            NavigationMapName.LobbyNavigationMap,
            NavigationMapName.TableNavigationMap
        };

        protected override bool CustomComleteInitialize => true;

        public LocalConfigs LocalConfigs { get; private set; }

        /// <summary>
        /// Null until the server has sent its configs; each value is the config's array.
        /// </summary>
        public Dictionary<string, JArray> ServerConfigs { get; private set; }

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Map text by map name.
        /// </summary>
        public Dictionary<string, string> NavigationMaps { get; private set; }

        /// <summary>
        /// The remote log table of the chosen server.
        /// </summary>
        public string LoggerTable { get; private set; }

        public override void Init()
        {
            LocalConfigs = new LocalConfigs();
            NavigationMaps = new Dictionary<string, string>();
        }

        public void SetupLoggerTable(ServerType serverType)
        {
            LoggerTable = ConnectSettingsManager.ReadSettings(serverType).Value<string>("LoggerTable");
        }

        /// <summary>
        /// Reads every navigation map through the resource system, one per frame.
        /// </summary>
        public IEnumerator LoadNavigationMaps()
        {
            foreach (var mapName in NavigationMapNames)
            {
                var map = ResourcesSystem.LoadConfigAsString(mapName, out _);
                if (string.IsNullOrEmpty(map))
                    SyrinoLogger.LogError("ConfigManager:: navigation map not found: " + mapName);
                else
                    NavigationMaps[mapName] = map;

                yield return null;
            }
        }

        /// <summary>
        /// Asks the game server for its configs and waits for the answer; the first answer
        /// completes the initialization.
        /// </summary>
        public IEnumerator StartToLoadConfig()
        {
            Dictionary<string, JArray> configs = null;
            Action<EventArgs> onLoadConfig = args =>
                configs = ((LoadConfigEventArgs)args).Configs ?? new Dictionary<string, JArray>();

            MultiplayerModel.Instance.AddCallback("LoadConfig", onLoadConfig, false);
            MultiplayerController.Instance.LoadConfig();

            while (configs == null)
                yield return null;

            MultiplayerModel.Instance.RemoveCallback("LoadConfig", onLoadConfig);
            ServerConfigs = configs;
            IsLoaded = true;

            if (!IsCompleteItilialize)
                CompleteInitialize();
        }
    }
}
