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
    /// Jobs 1 to 3 and job 8's screens from the program's start against the server stand-in: each host job (`--job NAME`)
    /// in a process of its own, checking its "job NAME done" line; a second start of the same player (Host.Program.Boot)
    /// hands the same server state and data folder to both starts, in this process.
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

        /// <summary>
        /// Job 3: VK bound from the lobby, then removed by the VK row of the profile's list, on the server and in the client:
        /// the row shows it unbound and the bind result shows; the Google row binds Google; with the VK user holding an
        /// account of his own, the VK row's bind offers the switch once.
        /// </summary>
        [Fact]
        public void TheProfilesVkRowRemovesTheBoundProvider()
        {
            var line = Job("remove-provider");

            const string result = "AccountBindResultDialog with its content AccountBindResultDialog";
            Assert.Equal($"job remove-provider done: bound (server VK id {LocalSignIn.Id}, client VK True), then removed: server VK id none, client VK False; " +
                         $"the VK row unbound, buttons on; {result}, its OK closed it (ProfileActivity over SelectTableActivity); " +
                         $"Google bound: server Google id {LocalSignIn.Id}, client Google True; the Google row bound, buttons on; {result}; " +
                         "the VK row's bind with the VK user's own account: AccountSelectionDialog shown 1 time(s) (AccountSelectionDialog over ProfileActivity over SelectTableActivity), " +
                         "the VK row unbound, buttons on", line);
        }

        /// <summary>
        /// Job 8's "server busy" (job 1's maintenance answer): works begin while the player is in the lobby; the next request
        /// is answered works_on_server and its text shows in WorksOnServerDialog; after the works its check button closes it
        /// and signs the player in again.
        /// </summary>
        [Fact]
        public void WorksOnTheServerShowTheirDialogUntilTheCheckAfterThem()
        {
            var line = Job("works-on-server");

            Assert.Matches(@"^job works-on-server done: WorksOnServerDialog shows ""Works on the server""; after the works the check closes it and the player \d+ is signed in again$", line);
        }

        /// <summary>
        /// Job 8's relogin screen: logging out in the profile, with VK bound, signs the player out, clears the stored token
        /// and shows ReloginActivity; its new game button shows NewGameDialog with its content, whose OK button quits; its VK
        /// button signs the same player in again and closes it. While he is signed out the lobby asks for his chips once at
        /// most (not every frame), and after the relogin it asks for its rooms again.
        /// </summary>
        [Fact]
        public void LoggingOutShowsTheReloginScreen()
        {
            var line = Job("relogin");

            var m = Regex.Match(line, $@"^job relogin done: ReloginActivity shown; player (\d+) \(VK id {LocalSignIn.Id}\) signed out \(online False\), stored token """", chips asked (\d+) times while signed out; " +
                                @"its new game button shows NewGameDialog with its content NewGameDialog, whose OK button quits \(Application.Quit: quit requested True\); " +
                                @"its VK button \(AuthView\) shows the loading mark \(True\), then signs in again as player (\d+) \(online True, server accounts 1\): " +
                                @"ReloginActivity closed, the lobby's ProfileActivity over SelectTableActivity on top, then the lobby asks for its rooms again$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[3].Value);
            Assert.InRange(int.Parse(m.Groups[2].Value), 0, 1);
        }

        /// <summary>
        /// Job 2's sign-in on the preloader's panel, from the start: its Google button, refused, shows AuthenticationFailedDialog
        /// over the panel with the loading mark hidden; its VK button, accepted, reaches the lobby as the VK user's account, making none.
        /// </summary>
        [Fact]
        public void ThePanelsVkButtonSignsInToTheVkUsersAccount()
        {
            var line = Job("sign-in");

            Assert.Matches(@"^job sign-in done: Google refusing, the loading mark shows, then AuthenticationFailedDialog with its content AuthenticationFailedDialog " +
                           @"over the panel with the mark hidden; VK accepting, the loading mark shows, then the lobby is reached as the VK user's account \d+; server accounts 1$", line);
        }

        /// <summary>Job 2's refused sign-in: VK refuses, the sign-in activity shows AuthenticationFailedDialog with its content, its OK button closes it; nothing is bound.</summary>
        [Fact]
        public void ARefusedSignInShowsTheFailedDialog()
        {
            var line = Job("sign-in-refused");

            Assert.Equal("job sign-in-refused done: AuthenticationFailedDialog with its content AuthenticationFailedDialog; its OK button closes it " +
                         "(AuthenticationActivity over SelectTableActivity); server VK id none, client VK False", line);
        }

        /// <summary>Runs the host with the job in a process of its own and returns its last "job NAME ..." line; the start must end well.</summary>
        private string Job(string name)
        {
            return Jobs16To23Tests.RunJob(_output, name, 2400);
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
