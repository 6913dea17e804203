using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Job 15's local notifications and job 6's quick game joining a listed room, run from the program's start: the host
    /// (`--job NAME`, host/NotifyJobs.cs) boots to the lobby against the server stand-in, acts as the player and prints
    /// what the client and the server stand-in hold. Each runs in its own process.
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
    }
}
