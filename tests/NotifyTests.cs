using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Job 15's local notifications, job 6's quick game joining a listed room and its table created through the new game
    /// screen, and job 5's listed table joined, run from the program's start: the host (`--job NAME`, host/NotifyJobs.cs,
    /// host/CreateJobs.cs) boots to the lobby against the server stand-in,
    /// acts as the player and prints what the client and the server stand-in hold. Each runs in its own process.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class NotifyTests
    {
        private readonly ITestOutputHelper _output;

        public NotifyTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// Job 15: the free-chips ad's reminder, registered once the server answered, is scheduled with the system for the
        /// end of the ad's cooldown when the game goes to the background, and cancelled when it comes back.
        /// </summary>
        [Fact]
        public void Job15_LocalReminderIsScheduledInTheBackgroundAndCancelledOnReturn()
        {
            var line = Jobs16To23Tests.RunJob(_output, "local-notify", 3000, 90000);
            var m = Regex.Match(line, @"^job local-notify done: registered BannerFreeChipsNotification; in the background scheduled 1: ""[^""]+"" in (\d+) s ""[^""]+""; back in the game scheduled 0$");
            Assert.True(m.Success, line);
            var cooldown = new StandIns.GameServerState().FreeAdvChipsCooldown / 1000;
            Assert.InRange(long.Parse(m.Groups[1].Value), cooldown - 10, cooldown);
        }

        /// <summary>
        /// Job 6: with another player's open room of the filter's rules on the server, the lobby's table list lists it and
        /// the play button's quick game joins it: the player takes the room's free seat and no room is created.
        /// </summary>
        [Fact]
        public void Job6_QuickGameJoinsAListedRoomThatFits()
        {
            var line = Jobs16To23Tests.RunJob(_output, "quick-join", 3000, 90000);
            Assert.Matches(@"^job quick-join done: the table list holds rows 1; quick game seated the player in (\S+) \(2 players: Owner, the player\); server rooms 1, player's room \1$", line);
        }

        /// <summary>
        /// Job 6, a table created through the new game screen: the table list's play button opens it; 24 cards picked with
        /// 5 players set the players back to 2 (the screen's own rule); 4 players, 24 cards, the throwing variant and the
        /// private tumbler create a private room of exactly those rules with the player seated, which another player's
        /// table list leaves out (it lists the open public table).
        /// </summary>
        [Fact]
        public void Job6_ThePrivateTableCreatedOnTheNewGameScreenHasItsRulesAndIsNotListed()
        {
            var line = Jobs16To23Tests.RunJob(_output, "create", 3000, 90000);
            var m = Regex.Match(line, @"^job create done: the new game screen showed 2 players, 36 cards, Transfer; 5 players, then 24 cards showed 2 players, 24 cards, Transfer; " +
                                      @"picked 4 players, 24 cards, Throwing, private; server room (\S+): 4 players, 24 cards, Throwing, private True, bet (\d+), seats: the player; " +
                                      @"Guest's table list: (\S+) \(the open table (\S+)\)$");
            Assert.True(m.Success, line);
            Assert.Equal(new StandIns.GameServerState().LeagueBets[0].ToString(), m.Groups[2].Value);
            Assert.Equal(m.Groups[4].Value, m.Groups[3].Value);
        }

        /// <summary>
        /// Job 5: the table list shows the two open rooms of the filter's rules (not the 52-card one); the tapped table's
        /// room seats the player; back in the lobby, a listed room that filled meanwhile refuses the tap (AttachToRoomFailed).
        /// </summary>
        [Fact]
        public void Job5_TappingAListedTableJoinsItAndAFilledOneIsRefused()
        {
            var line = Jobs16To23Tests.RunJob(_output, "join", 3000, 90000);
            var m = Regex.Match(line, @"^job join done: the table list showed 1 row: (\S+) 1/2 \| (\S+) 1/2 \(of 3 open rooms on the server\); the player was seated in (\S+) \(2 seats: Owner, the player\); " +
                                      @"the filled room (\S+) refused him \(AttachToRoomFailed; 2 seats: Second, Late; his room none\); shown: (.+)$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[3].Value);
            Assert.Equal(m.Groups[2].Value, m.Groups[4].Value);
            Assert.StartsWith("GameActivity, its waiting panel", m.Groups[5].Value);
        }
    }
}
