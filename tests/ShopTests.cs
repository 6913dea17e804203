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
    /// Jobs 16 and 17 in the shop (host/ShopJobs.cs), run from the program's start in this process: the test's own call
    /// sets what the billing stand-in answers, which a host process started apart could not.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class ShopTests
    {
        private readonly ITestOutputHelper _output;

        public ShopTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the job from the start and returns its "job NAME ..." line; the start must end well.</summary>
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
    }
}
