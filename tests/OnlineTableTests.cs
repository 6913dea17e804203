using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 7 to 9 at an online table, run from the program's start: the host (`--job NAME`) boots to the lobby against
    /// the server stand-in, starts a quick game, and plays at the table through its views and input systems against the
    /// stand-in's bots; each job runs in its own host process.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class OnlineTableTests
    {
        private readonly ITestOutputHelper _output;

        public OnlineTableTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with the job and returns its report's "job NAME ..." line; the start must end well.</summary>
        private string RunJob(string job)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --job {job}")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var lines = process.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("[host]")).ToList();
                Assert.True(process.WaitForExit(300000), "the host did not stop");
                foreach (var line in lines)
                    _output.WriteLine(line);
                Assert.True(process.ExitCode == 0, "the start did not end cleanly: " + lines.LastOrDefault() + error.Result);
                return lines.Select(l => l.Substring("[host] ".Length)).LastOrDefault(l => l.StartsWith("job " + job)) ?? "no job line";
            }
        }

        /// <summary>
        /// Job 7: quick game, ready at the table, the local seat's moves taken by the server, the game surrendered through
        /// the back button's dialog (the bet lost on the server), back in the lobby with no room.
        /// </summary>
        [Fact]
        public void Job7_OnlineGameIsReadiedPlayedSurrenderedAndLeft()
        {
            var line = RunJob("online");
            var m = Regex.Match(line, @"^job online done: ready, (\d+) moves by the local seat, (\d+) rounds, result surrendered, left; server chips (\d+) -> (\d+), games 1, room none$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[1].Value) >= 3);
            Assert.Equal(long.Parse(m.Groups[3].Value) - new StandIns.GameServerState().LeagueBets[0], long.Parse(m.Groups[4].Value));
        }

        /// <summary>
        /// Job 8: the connection drops during the game and comes back; the client signs in again and continues the game
        /// (ContinueGame), whose moves the server takes again.
        /// </summary>
        [Fact]
        public void Job8_AGameInProgressContinuesAfterAReconnect()
        {
            var line = RunJob("reconnect");
            var m = Regex.Match(line, @"^job reconnect done: connection cut during the game and back, game continued \((\d+) ContinueGame\), (\d+) moves by the local seat after it, result surrendered, left; server chips \d+ -> \d+, games 1, room none$");
            Assert.True(m.Success, line);
            Assert.Equal("1", m.Groups[1].Value);
            Assert.True(int.Parse(m.Groups[2].Value) >= 3);
        }
    }
}
