using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 21 and 22 (leagues, profile) run from the program's start: the host (`--job NAME`) boots to the lobby against
    /// the server stand-in, taps as the player would and prints what the server stand-in and the client hold. Each runs
    /// in its own process, as in Jobs16To23Tests.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class ProfileTests
    {
        private readonly ITestOutputHelper _output;

        public ProfileTests(ITestOutputHelper output)
        {
            _output = output;
        }

        private string RunJob(string job)
        {
            return Jobs16To23Tests.RunJob(_output, job);
        }

        /// <summary>
        /// Job 21: the current league's leaderboard ranks the server's players by chips won, the ladder screen lists the
        /// player's league group and the client keeps its rank and score, and the next league's dialog shows its bet; the
        /// ladder's league widget's help button shows its text in the help dialog; at the
        /// season's end the second place keeps its league in the season's dialog, whose button completes the notification.
        /// </summary>
        [Fact]
        public void Job21_LeaderboardAndLadderRankThePlayersByChipsWon()
        {
            var line = RunJob("leagues");
            var m = Regex.Match(line, @"^job leagues done: leaderboard of bet (\d+): 1\. Bob 700, 2\. (.+) 300, 3\. Eve 50, my rank 2; " +
                                      @"ladder: server league (\d+), client league (\d+), rank 2, score 300, rows 1\. Bob 700, 2\. (.+) 300; " +
                                      @"NextLeagueDialog shows bet (\d+), rating 0; HelpDialog shows ""LADDER_TIPS_TEXT""; " +
                                      @"LadderCompletedDialog: LADDER_COMPLETE_SAME_LEAGUE, LADDER_(\w+)_SHORT, place 2, server notifications 1, then 0$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[3].Value, m.Groups[4].Value);
            Assert.Equal(new StandIns.GameServerState().LeagueBets[int.Parse(m.Groups[3].Value)].ToString(), m.Groups[6].Value);
            Assert.Equal("league_" + (int.Parse(m.Groups[3].Value) + 1), m.Groups[7].Value);
        }

        /// <summary>
        /// Job 22, the own profile and its rule: a name under three letters is refused by the name dialog (nothing reaches
        /// the server), a longer one is saved and shown; a stock avatar is chosen; a gallery picture is posted to the
        /// settings' image server; new statistics are shown; another player's profile shows his name and games, and his
        /// nickname reported (SendAbuse) is kept by the server and hidden by the client.
        /// </summary>
        [Fact]
        public void Job22_ProfileRefusesAShortNameThenSavesNameAvatarAndPhoto()
        {
            var line = RunJob("profile");
            var m = Regex.Match(line, @"^job profile done: shown name (.+), games 0; ""Al"" refused \(InvalidNicknameDialog: CHANGE_NICKNAME_SMALL_NICKNAME\), server name none; " +
                                      @"server name Alice, client name Alice, shown Alice; server avatar 3; " +
                                      @"uploaded POST /avatar (\d+) bytes \(multipart/form-data, a PNG in part ""file"", authorization JWT\) to http://127\.0\.0\.1:5000/avatar; " +
                                      @"statistics shown: games 4, wins 25%; Bob's profile: name Bob, games 10; " +
                                      @"reported: server name True, avatar False; Bob's profile now shows DEFAULT_PLAYER_NAME$");
            Assert.True(m.Success, line);
        }
    }
}
