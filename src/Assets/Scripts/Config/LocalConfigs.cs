namespace Assets.Scripts.Config
{
    /// <summary>
    /// The connection settings of the chosen server, filled from the settings file by
    /// ConnectSettingsManager.UpdateSettings.
    /// </summary>
    public class LocalConfigs
    {
        /// <summary>
        /// The game server's host, for the plain TCP client.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// The game server's socket.io address.
        /// </summary>
        public string ConnectionUri { get; set; }

        /// <summary>
        /// Where avatar images are posted.
        /// </summary>
        public string ImageServerUrl { get; set; }

        /// <summary>
        /// Where recorded game logs are posted.
        /// </summary>
        public string GameRecordUri { get; set; }

        /// <summary>
        /// The server is down for maintenance.
        /// </summary>
        public bool IsWorkOnServer { get; set; }

        /// <summary>
        /// The oldest app version the server accepts, as "major.minor.maintenance".
        /// </summary>
        public string MinimumVersion { get; set; }
    }
}
