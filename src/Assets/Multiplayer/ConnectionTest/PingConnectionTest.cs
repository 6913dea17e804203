/*
 * Sends one ICMP echo with the timeout cut to whole milliseconds, for example 2.5 s as 2500, and
 * maps the reply to a result in seconds.
 */
using System;
using System.Net.NetworkInformation;
using Assets.Scripts;

namespace Assets.Multiplayer.ConnectionTest
{
    /// <summary>
    /// Pings an address with ICMP; the result is raised on the main thread.
    /// </summary>
    public class PingConnectionTest : IConnectionTest
    {
        public event Action<ConnectionTestResult> OnGetPing;

        public void Ping(string ip, float timeoutSec)
        {
            var ping = new Ping();
            ping.SendPingAsync(ip, (int)(timeoutSec * 1000)).ContinueWith(task =>
            {
                ConnectionTestResult result;
                // IsFaulted is tested first because reading Result of a faulted task throws; a
                // ping that throws counts as Fail, with the timeout as its ping.
                if (task.IsFaulted || task.Result == null)
                {
                    result = new ConnectionTestResult(timeoutSec, ConnectionTestStatus.Fail);
                }
                else if (task.Result.Status == IPStatus.Success)
                {
                    // RoundtripTime is in milliseconds: 42 becomes 0.042 seconds.
                    result = new ConnectionTestResult(task.Result.RoundtripTime / 1000f, ConnectionTestStatus.Success);
                }
                else
                {
                    result = new ConnectionTestResult(timeoutSec,
                        task.Result.Status == IPStatus.TimedOut ? ConnectionTestStatus.Timeout : ConnectionTestStatus.Fail);
                }

                ping.Dispose();
                Dispatcher.InvokeAsync(() => OnGetPing?.Invoke(result));
            });
        }
    }
}
