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
    /// Jobs 16 to 23 (economy and profile) run from the program's start: the host (`--job NAME`) boots to the lobby
    /// against the server stand-in, taps as the player would and prints what the server stand-in and the client hold.
    /// Each runs in its own process: a second start in one process does not reach the lobby (the game keeps statics).
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class Jobs16To23Tests
    {
        private readonly ITestOutputHelper _output;

        public Jobs16To23Tests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with the job and returns its report's "job NAME ..." line; the start must end well.</summary>
        private string RunJob(string job)
        {
            return RunJob(_output, job);
        }

        /// <summary>Runs the host with the job in a process of its own and returns its report's "job NAME ..." line; the start must end well (the other job test classes use it too).</summary>
        internal static string RunJob(ITestOutputHelper output, string job, int frames = 1500, int waitMs = 60000, string extraArgs = "")
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --frames {frames} --job {job}{extraArgs}")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            };
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var lines = process.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("[host]")).ToList();
                Assert.True(process.WaitForExit(waitMs), "the host did not stop");
                foreach (var line in lines)
                    output.WriteLine(line);
                Assert.True(process.ExitCode == 0, "the start did not reach the lobby cleanly: " + lines.LastOrDefault() + error.Result);
                return lines.Select(l => l.Substring("[host] ".Length)).LastOrDefault(l => l.StartsWith("job " + job)) ?? "no job line";
            }
        }

        [Fact]
        public void Job18_DailyBonusIsClaimedAndTheHeaderButtonShowsIt()
        {
            var line = RunJob("daily-bonus");
            var m = Regex.Match(line, @"^job daily-bonus done: server chips (\d+) -> (\d+), bonus date ([\d-]+); client chips (\d+); the header's bonus shows day (\d+) of (\d+)$");
            Assert.True(m.Success, line);
            Assert.Equal(long.Parse(m.Groups[1].Value) + new StandIns.GameServerState().DailyBonusChips, long.Parse(m.Groups[2].Value));
            Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), m.Groups[3].Value);
            Assert.Equal(m.Groups[2].Value, m.Groups[4].Value);
            Assert.Equal(m.Groups[6].Value, m.Groups[5].Value);
        }

        /// <summary>
        /// Job 16's error path: a purchase the billing stand-in answers unpaid fails, and no chips are given.
        /// </summary>
        [Fact]
        public void Job16_AnUnpaidPurchaseFailsAndGivesNoChips()
        {
            var line = RunJob("purchase");
            var m = Regex.Match(line, @"^job purchase done: started, then failed unpaid; server chips (\d+) -> (\d+), purchases (\d+); client chips (\d+)$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
            Assert.Equal("0", m.Groups[3].Value);
            Assert.Equal(m.Groups[1].Value, m.Groups[4].Value);
        }

        /// <summary>
        /// Job 17's bankrupt top-up and its error path: refused while the player still holds the lowest bet (the error
        /// dialog shows, nothing is given), then given once the chips are below it.
        /// </summary>
        [Fact]
        public void Job17_BankruptChipsAreRefusedWhileChipsRemainAndGivenWhenTooFew()
        {
            var line = RunJob("bankrupt");
            var m = Regex.Match(line, @"^job bankrupt done: refused at (\d+) chips, showing (\w+): server activations (\d+), client activations (\d+); " +
                                      @"given at (\d+) chips: server chips (\d+), activations (\d+), client chips (\d+), client activations (\d+)$");
            Assert.True(m.Success, line);
            var rules = new StandIns.GameServerState();
            Assert.Equal(rules.StartChips.ToString(), m.Groups[1].Value);
            Assert.Equal("AdErrorDialog", m.Groups[2].Value);
            Assert.Equal("0", m.Groups[3].Value);
            Assert.Equal("0", m.Groups[4].Value);
            Assert.Equal(long.Parse(m.Groups[5].Value) + rules.BankruptChips, long.Parse(m.Groups[6].Value));
            Assert.Equal("1", m.Groups[7].Value);
            Assert.Equal(m.Groups[6].Value, m.Groups[8].Value);
            Assert.Equal("1", m.Groups[9].Value);
        }
    }
}
