using System.Globalization;
using System.Text.RegularExpressions;
using Assets.Scripts.UI.Views.BadNicknameTiket;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Zentenex.Helper;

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
        /// Job 21: the lobby's leaderboard strip ranks the server's players by chips won (the player had won nothing on
        /// entry), the ladder screen lists the player's league group with the group's reward tiles and the client keeps its
        /// rank and score, and the next league's dialog shows its bet; the
        /// ladder's league widget's help button shows its text in the help dialog; at the season's end the second place keeps his league
        /// in the season's dialog, which shows the server's reward as tiles (chips, the league kept, the chest), and whose
        /// button completes the notification.
        /// </summary>
        [Fact]
        public void Job21_LeaderboardAndLadderRankThePlayersByChipsWon()
        {
            var line = RunJob("leagues");
            var m = Regex.Match(line, @"^job leagues done: the lobby's strip of league .+ \(bet (\d+)\): 1\. Bob 700, 2\. Eve 50, 3\. (.+) 0; " +
                                      @"ladder: server league (\d+), client league (\d+), rank 2, score 300, rows 1\. Bob 700, 2\. (.+) 300, group rewards \[chips 200, leagueUp (\w+), chests wooden x1, leagueDown (\w+)\]; " +
                                      @"NextLeagueDialog shows bet (\d+), rating 0; HelpDialog shows ""LADDER_TIPS_TEXT""; " +
                                      @"LadderCompletedDialog: LADDER_COMPLETE_SAME_LEAGUE, LADDER_(\w+)_SHORT, place 2, rewards \[chips 200, leagueUp (\w+), chests wooden x1\] " +
                                      @"\(server: \{""chips"":200,""leagueUp"":false,""chests"":\[\{""alias"":""wooden"",""amount"":1\}\]\}\), server notifications 1, then 0$");
            Assert.True(m.Success, line);
            var state = new StandIns.GameServerState();
            Assert.Equal(state.LeagueBets[0].ToString(), m.Groups[1].Value);
            Assert.Equal(m.Groups[2].Value, m.Groups[5].Value);
            Assert.Equal(m.Groups[3].Value, m.Groups[4].Value);
            // The player's league (no move either way) in the group's row and in the dialog.
            var league = "league_" + (int.Parse(m.Groups[3].Value) + 1);
            Assert.Equal(league, m.Groups[6].Value);
            Assert.Equal(league, m.Groups[7].Value);
            Assert.Equal(state.LeagueBets[int.Parse(m.Groups[3].Value)].ToString(), m.Groups[8].Value);
            Assert.Equal(league, m.Groups[9].Value);
            Assert.Equal(league, m.Groups[10].Value);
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

        /// <summary>
        /// Job 22's reports are kept in the client save with the day they end on, written as dd.MM.yy: one whose day
        /// has passed is dropped whatever the device's culture, and the save no longer holds it, so it doesn't load again.
        /// </summary>
        [Fact]
        public void Job22_AReportPastItsDayIsDroppedFromTheClientSaveWhateverTheCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            Engine.Reset();
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                var saver = new GameObject("ClientOnlySaver").AddComponent<ClientOnlySaver>();
                saver.SmartHashtable.SetString("Abuseds", "{\"rude\":{\"bad_nickname\":\"Rude\",\"bad_avatar\":null,\"remove_date\":\"25.12.20\"}}");
                new GameObject("AbusedManager").AddComponent<AbusedManager>();
                Engine.RunFrames(3);
                Assert.Equal("Rude", AbusedManager.Instance.GetAbused("rude").BadNickname);

                saver.Save();
                Assert.Equal(string.Empty, saver.SmartHashtable.GetString("Abuseds", null));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                Engine.Reset();
            }
        }
    }
}
