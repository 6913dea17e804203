using System;

namespace BestHTTP.Statistics
{
    /// <summary>
    /// Options to control what kind of internal informations have to be gathered <see cref="HTTPManager.GetRuntimeStatistics"/>.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        /// <summary>
        /// Connection related informations will be returned.
        /// </summary>
        Connections = 0x1,

        /// <summary>
        /// Informations about the cache system will be returned.
        /// </summary>
        Cache = 0x2,

        /// <summary>
        /// Informations about the cookie system will be returned.
        /// </summary>
        Cookies = 0x4,

        /// <summary>
        /// Every informations will be returned.
        /// </summary>
        All = 0xFF
    }
}
