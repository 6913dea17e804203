using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine.Purchasing;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 16 and 17 in the shop (host/ShopJobs.cs), run from the program's start: a paid purchase in this process, where
    /// the test's own call sets what the billing stand-in answers; the others in a host process of their own.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class ShopTests
    {
        private readonly ITestOutputHelper _output;

        public ShopTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with the job and returns its report's "job NAME ..." line; the start must end well.</summary>
        private string RunHost(string job)
        {
            return Jobs16To23Tests.RunJob(_output, job);
        }

        /// <summary>Runs the job from the start in this process and returns its "job NAME ..." line; the start must end well.</summary>
        private string Run(string job)
        {
            var lines = new List<string>();
            var options = new BootOptions { Frames = 1500, Report = lines.Add };
            Assert.True(ShopJobs.Select(job, options));
            var boot = Program.Boot(options);
            foreach (var line in lines.Concat(boot.Exceptions)) _output.WriteLine(line);
            Assert.True(boot.LobbyReached, "lobby not reached");
            Assert.Empty(boot.Exceptions);
            return lines.LastOrDefault(l => l.StartsWith("job " + job)) ?? "no job line";
        }

        /// <summary>
        /// Job 16: the shop lists the store's packs; with the billing stand-in set to answer paid, the top row's buy button
        /// buys its pack, the server checks the receipt (CheckPurchase) and credits it, and the client's chips follow.
        /// </summary>
        [Fact]
        public void Job16_TheShopListsThePacksAndAPaidPackGivesItsChips()
        {
            string line;
            StandardPurchasingModule.TestAnswersPaid = true;
            try { line = Run("shop"); }
            finally { StandardPurchasingModule.TestAnswersPaid = false; }
            var m = Regex.Match(line, @"^job shop done: lists (.+); buys (\w+) of ([\d ]+) chips: server chips (\d+) -> (\d+), purchases (\d+); client chips (\d+)");
            Assert.True(m.Success, line);
            Assert.Equal(6, m.Groups[1].Value.Split(", ").Length);
            Assert.Equal(long.Parse(m.Groups[4].Value) + long.Parse(m.Groups[3].Value.Replace(" ", "")), long.Parse(m.Groups[5].Value));
            Assert.Equal("1", m.Groups[6].Value);
            Assert.Equal(m.Groups[5].Value, m.Groups[7].Value);
        }

        /// <summary>
        /// Job 17: the header's free-chips button opens the shop at its ad row; a watched ad (the ads stand-in plays it to
        /// its end) gives the configs' ad chips on the server and the client, and the row waits out the cooldown.
        /// </summary>
        [Fact]
        public void Job17_AWatchedAdGivesTheFreeChipsAndStartsTheCooldown()
        {
            var line = RunHost("free-chips");
            var m = Regex.Match(line, @"^job free-chips done: server chips (\d+) -> (\d+); client chips (\d+), showing (\w+); the row waits \((\w+)\), next ad chips in (\d+) s$");
            Assert.True(m.Success, line);
            var rules = new StandIns.GameServerState();
            Assert.Equal(long.Parse(m.Groups[1].Value) + rules.FreeAdvChips, long.Parse(m.Groups[2].Value));
            Assert.Equal(m.Groups[2].Value, m.Groups[3].Value);
            Assert.Equal("PurchaseResultDialog", m.Groups[4].Value);
            Assert.Equal("Wait", m.Groups[5].Value);
            Assert.InRange(long.Parse(m.Groups[6].Value), rules.FreeAdvChipsCooldown / 1000 - 60, rules.FreeAdvChipsCooldown / 1000);
        }

        /// <summary>
        /// Job 17 with no ad from Unity Ads (no fill): the free chips' ad goes to the house ads' mediator, ZentenexAds, which
        /// after its search for another ready mediator shows its dialog; its close button hands the ad's result to the
        /// shop's ad row, which asks the server for the ad chips (the dialog stays under the purchase's result).
        /// </summary>
        [Fact]
        public void Job17_WithNoFillTheHouseAdShowsAndItsResultGivesTheFreeChips()
        {
            var line = RunHost("house-ad");
            var m = Regex.Match(line, @"^job house-ad done: Unity Ads ready False, ZentenexAdsDialog shown (\d+) s after the take, server chips then (\d+); " +
                                      @"server chips (\d+) -> (\d+); client chips (\d+), showing PurchaseResultDialog; the row waits \(Wait\), next ad chips in (\d+) s; ZentenexAdsDialog still shown under it True$");
            Assert.True(m.Success, line);
            Assert.InRange(int.Parse(m.Groups[1].Value), 5, 7);
            Assert.Equal(m.Groups[2].Value, m.Groups[3].Value);
            Assert.Equal(long.Parse(m.Groups[3].Value) + new StandIns.GameServerState().FreeAdvChips, long.Parse(m.Groups[4].Value));
            Assert.Equal(m.Groups[4].Value, m.Groups[5].Value);
        }

        /// <summary>
        /// Job 17: the prize increase the configs offer opens after the lobby's timeout; closed, it opens again from the
        /// lobby's "+N%" button; its watched ad activates it on the server and the client, both holding the same next time a
        /// cooldown later, and the offer closes; the lobby's button then hides until the next offer, on its timer.
        /// </summary>
        [Fact]
        public void Job17_AWatchedAdActivatesThePrizeIncrease()
        {
            var line = RunHost("increase-prize");
            var m = Regex.Match(line, @"^job increase-prize done: offered \+(\d+)%, closed; the lobby's button ""(.*)"" \(glow off\) opened it again; server: increased (\w+), next at (\d+); client: increased (\w+), next at (\d+); showing (\w+); after the ad the button hides until the next offer \(timer subscribed\)$");
            Assert.True(m.Success, line);
            Assert.Equal("50", m.Groups[1].Value);
            Assert.Equal("True", m.Groups[3].Value);
            Assert.Equal("True", m.Groups[5].Value);
            Assert.Equal(m.Groups[4].Value, m.Groups[6].Value);
            Assert.InRange(long.Parse(m.Groups[4].Value) - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 0, new StandIns.GameServerState().IncreasePrizeCooldown);
            Assert.NotEqual("IncreasePrizeActivity", m.Groups[7].Value);
        }

        /// <summary>
        /// Job 16's personal offers: an offer the server makes the player (UpdateOffers) shows in the offer's dialog when
        /// its push is tapped, with its chips, its price and the packs' price of as many chips; the lobby counts it down.
        /// </summary>
        [Fact]
        public void Job16_APersonalOfferShowsInItsDialog()
        {
            var line = RunHost("offers");
            var m = Regex.Match(line, @"^job offers done: the dialog shows (\w+) chips for ([\d.]+) RUB instead of ([\d .]+) RUB \((\d+)%\); the lobby counts down (\d\d):(\d\d):\d\d$");
            Assert.True(m.Success, line);
            Assert.Equal("15K", m.Groups[1].Value);
            Assert.Equal("199.00", m.Groups[2].Value);
            Assert.Equal(15000 * 99m / 1000, decimal.Parse(m.Groups[3].Value.Replace(" ", ""), System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("00", m.Groups[5].Value);
            Assert.InRange(int.Parse(m.Groups[6].Value), 58, 59);
        }
    }
}
