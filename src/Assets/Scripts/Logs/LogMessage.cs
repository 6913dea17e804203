using Assets.Scripts.PlayerData;
using Zentenex.Helper;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Logs
{
    /// <summary>
    /// Wrapper for the InfluxDB data.
    /// </summary>
    public struct LogMessage
    {
        public LogMessage(byte[] logData)
            : this() => LogData = logData;

        /// <summary>
        /// Gets the log data.
        /// </summary>
        /// <value>
        /// The log data.
        /// </value>
        public byte[] LogData { get; private set; }

        /// <summary>
        /// Builds one InfluxDB line: table and comma-separated tags, a space, then the quoted value
        /// field. A null or empty status becomes "ok".
        /// </summary>
        public static LogMessage Create(string table, string evt, string message, string status = null)
        {
            if (string.IsNullOrEmpty(status))
                status = "ok";

            string log =
                $"{table}," + //event collection
                $"ev={evt}," + //event type
                $"id={PlayerDataStorage.PlayerId}," + //user id
                $"st={status}," + //status
                $"os={DeviceInfo.GetOS()}," + //os
                $"vr={Application.version}," + //version
                $"osvr={DeviceInfo.GetVersionOS()} " + //os version

                //event data
                $"value={FormatString(message)}";

            return new LogMessage(Encoding.UTF8.GetBytes(log));
        }

        /// <summary>
        /// Backslashes are escaped before quotes, otherwise the backslash added before each quote
        /// would be doubled. Throws on a null string.
        /// </summary>
        public static string FormatString(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
