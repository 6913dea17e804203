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
    /// Job 4 run from the program's start: the host (`--job bots`) starts the offline game from the lobby, the table's
    /// scenes load, the bots play and the host plays the local seat through the table's input system (touches on the
    /// cards, the action button), until the game ends. Each start runs in a process of its own.
    /// </summary>
    [Collection("Start")]
    public class TableTests
    {
        private readonly ITestOutputHelper _output;
        private string _printed = "";

        public TableTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with the job; the start must end well; returns the "job NAME done" line.</summary>
        private string RunJob(string job)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --frames 12000 --job {job}")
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
                _printed = string.Join("\n", lines);
                Assert.True(process.ExitCode == 0, "the start did not end cleanly: " + lines.LastOrDefault() + error.Result);
                return lines.Select(l => l.Substring("[host] ".Length)).LastOrDefault(l => l.StartsWith("job " + job + " done")) ?? "no job line";
            }
        }

        [Fact]
        public void Job4_AGameAgainstBotsIsPlayedToItsEndAtTheTable()
        {
            var line = RunJob("bots");
            var m = Regex.Match(line, @"^job bots done: (\d+) rounds, fool (.+), finished (.+), (\d+) moves by the player$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[1].Value) > 0, line);
            Assert.True(int.Parse(m.Groups[4].Value) > 0, line);
            Assert.NotEqual(m.Groups[2].Value, m.Groups[3].Value);
            // The error path: a card dropped where the rules refuse it goes back to the hand.
            Assert.Contains("a move the rules refuse", _printed);
            Assert.Contains("the refused card is back in the hand", _printed);
        }
    

        /// <summary>The tutorial's demonstration game: its fixed deal against one bot, the player pressing ready first.</summary>
        [Fact]
        public void Job4_TheDemonstrationGameIsPlayedToItsEnd()
        {
            var line = RunJob("demo");
            var m = Regex.Match(line, @"^job demo done: (\d+) rounds, fool (.+), finished (.+), (\d+) moves by the player$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[4].Value) > 0, line);
            Assert.NotEqual(m.Groups[2].Value, m.Groups[3].Value);
        }
    }
}
