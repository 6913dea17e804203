using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using StandIns;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 1 to 3 and job 8's screens from the program's start (Host.Program.Boot) against the server stand-in: a second
    /// start of the same player hands the same server state and data folder to both starts, in this process.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class AccountTests
    {
        private readonly ITestOutputHelper _output;

        public AccountTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Job 2: a second start signs in silently with the stored token; once it has expired, the start refreshes it.</summary>
        [Fact]
        public void ASecondStartSignsInWithTheStoredTokenAndRefreshesItOnceExpired()
        {
            var state = new GameServerState();
            string data = Path.Combine(Path.GetTempPath(), "durak-account-" + Guid.NewGuid().ToString("N"));
            try
            {
                var first = Start(state, data);
                var second = Start(state, data);
                state.ExpireAccessTokens();
                var third = Start(state, data);

                Assert.Equal(first.Result.PlayerId, second.Result.PlayerId);
                Assert.DoesNotContain(second.Lines, l => l.Contains("presses \"new game\""));
                Assert.Contains(second.Lines, l => l.Contains("<- Authorization"));
                Assert.Equal(first.Result.PlayerId, third.Result.PlayerId);
                Assert.Contains(third.Lines, l => l.Contains("<- RefreshToken"));
                Assert.Single(state.Accounts);
            }
            finally
            {
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }

        /// <summary>Job 3: VK bound to another account offers the switch; entering that account and confirming signs the player in to it.</summary>
        [Fact]
        public void SigningInWithAVkUserOfAnotherAccountSwitchesToIt()
        {
            var line = Job("switch-account");

            var m = Regex.Match(line, @"^job switch-account done: player (\d+) -> (\d+) \(the VK user's account, online True\); device account online False$");
            Assert.True(m.Success, line);
            Assert.NotEqual(m.Groups[1].Value, m.Groups[2].Value);
        }

        /// <summary>Runs the host's job from a fresh start and returns its last "job NAME ..." line.</summary>
        private string Job(string name)
        {
            var lines = new List<string>();
            var options = new BootOptions { Frames = 2400, Report = lines.Add };
            Assert.True(AccountJobs.Select(name, options));
            var result = Program.Boot(options);
            foreach (var line in lines.Concat(result.Exceptions)) _output.WriteLine(line);
            Assert.True(result.LobbyReached, "lobby not reached; scene " + result.Scene + ", screen " + result.Screen);
            Assert.Empty(result.Exceptions);
            return lines.LastOrDefault(l => l.StartsWith("job " + name)) ?? "no job line";
        }

        private (BootResult Result, List<string> Lines) Start(GameServerState state, string data, Func<BootResult, bool> afterLobby = null)
        {
            var lines = new List<string>();
            var result = Program.Boot(new BootOptions { Frames = 1200, DataDir = data, ServerState = state, Report = lines.Add, AfterLobby = afterLobby });
            foreach (var line in lines.Concat(result.Exceptions)) _output.WriteLine(line);
            Assert.True(result.LobbyReached, "lobby not reached; scene " + result.Scene + ", screen " + result.Screen);
            Assert.Empty(result.Exceptions);
            return (result, lines);
        }
    }
}
