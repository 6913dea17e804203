using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>Job 17's free-chips banner (host/BannerJobs.cs), run from the program's start in a host process of its own.</summary>
    [Collection("UnityEngine player loop")]
    public class BannerTests
    {
        private readonly ITestOutputHelper _output;

        public BannerTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// A table the player cannot pay opens the no-chips screen, which (no bankrupt top-up allowed) shows the free-chips
        /// banner; its take button plays the rewarded ad through Unity Ads, the server gives the ad chips, and the screen
        /// closes once the chips are above the lowest bet; the free-chips reminder is registered for the cooldown's end.
        /// </summary>
        [Fact]
        public void Job17_TheNoChipsBannerPlaysTheRewardedAdAndGivesTheChips()
        {
            var line = Jobs16To23Tests.RunJob(_output, "banner", 1500, 60000);
            var m = Regex.Match(line, @"^job banner done: NoChipsActivity shows the free-chips banner \(\+ (\d+) chips, take button\), bankrupt top-up panel hidden; " +
                                      @"the rewarded ad requested from UnityAds, played to its end; server chips (\d+) -> (\d+), client chips (\d+); the no-chips screen closed.*; " +
                                      @"reminder registered in (\d+) s, cooldown left (\d+) s$");
            Assert.True(m.Success, line);
            var ad = new StandIns.GameServerState().FreeAdvChips;
            Assert.Equal(ad.ToString(), m.Groups[1].Value);
            Assert.Equal(long.Parse(m.Groups[2].Value) + ad, long.Parse(m.Groups[3].Value));
            Assert.Equal(m.Groups[3].Value, m.Groups[4].Value);
            // The free-chips reminder waits for the cooldown the server's answer started.
            Assert.InRange(long.Parse(m.Groups[5].Value) - long.Parse(m.Groups[6].Value), -1, 1);
            Assert.True(long.Parse(m.Groups[6].Value) > 0, line);
        }
    }
}
