/*
 * Builds one snapshot of the player's device inside a single coroutine, so the caller must run
 * Aggregate as a coroutine for the location wait to advance. The model, first non-loopback IPv4
 * address, screen size, system and app version are read at once. If the player allows location,
 * the service is started and polled each frame for up to LocationTimeout seconds. Longitude and
 * Latitude stay 0 when the service does not reach Running within that wait. The timestamp is taken
 * last, from UTC now, and the filled object goes to the callback.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Converters;
using UnityEngine;

namespace Assets.Scripts.DataAggregator
{
    /// <summary>
    /// Gathers what the server keeps about the player's device: model, local address, position
    /// (when the player allows location), screen, system and app version.
    /// </summary>
    public static class DeviceDataAggregator
    {
        /// <summary>
        /// Seconds to wait for the location service before sending without a position.
        /// </summary>
        private const int LocationTimeout = 10;

        /// <summary>
        /// Plain fields filled once by Aggregate. The position fields keep their default 0 when no
        /// position was read, so 0,0 means no position rather than a real place.
        /// </summary>
        public class DeviceData
        {
            public string DeviceModel;
            public string LocalIp;
            public float Longitude;
            public float Latitude;
            public int ScreenHeight;
            public int ScreenWidth;
            public string OSVerison;
            public string AppVersion;
            public long UpdatedTime;
        }

        /// <summary>
        /// Coroutine: collects the data and hands it to onComplete.
        /// </summary>
        public static IEnumerator Aggregate(Action<DeviceData> onComplete)
        {
            var data = new DeviceData
            {
                DeviceModel = SystemInfo.deviceModel,
                LocalIp = GetLocalIp(),
                ScreenHeight = Screen.height,
                ScreenWidth = Screen.width,
                OSVerison = SystemInfo.operatingSystem,
                AppVersion = Application.version
            };

            if (Input.location.isEnabledByUser)
            {
                Input.location.Start();
                // Uses real time, not scaled game time, so the timeout still runs when the time
                // scale is 0. A start at 5.0 s with LocationTimeout 10 gives up after 15.0 s.
                float waitUntil = Time.realtimeSinceStartup + LocationTimeout;
                while (Input.location.status == LocationServiceStatus.Initializing && Time.realtimeSinceStartup < waitUntil)
                {
                    yield return null;
                }

                // The service may have left Initializing for a state other than Running, or the
                // wait may have timed out; only Running leads to reading lastData.
                if (Input.location.status == LocationServiceStatus.Running)
                {
                    data.Longitude = Input.location.lastData.longitude;
                    data.Latitude = Input.location.lastData.latitude;
                }

                // Stopped whether or not a position was read, so the service does not keep running
                // after the snapshot is taken.
                Input.location.Stop();
            }

            data.UpdatedTime = DateConverter.ToUnixTimeMilliseconds(DateTime.UtcNow);
            onComplete(data);
        }

        private static string GetLocalIp()
        {
            try
            {
                // Takes the first IPv4 address of the host's DNS entry that is not loopback. An
                // empty string is returned both when no such address exists and when the lookup
                // throws a SocketException.
                var address = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                return address != null ? address.ToString() : string.Empty;
            }
            catch (SocketException)
            {
                return string.Empty;
            }
        }
    }
}
