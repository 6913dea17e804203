using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>Job 9, table emotes and phrases, run from the program's start in a host process of its own.</summary>
    [Collection("UnityEngine player loop")]
    public class EmoteTests
    {
        private readonly ITestOutputHelper _output;

        public EmoteTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// The smile tapped in the game view's smiles dialog reaches the local model in the game against bots; at an online
        /// table the smile and a phrase from the phrases dialog reach another player's seat through the server and show
        /// at the player's own seat.
        /// </summary>
        [Fact]
        public void Job9_SmileAndPhraseReachTheModelOfflineAndAnotherSeatOnline()
        {
            var line = Jobs16To23Tests.RunJob(_output, "emote", waitMs: 120000);
            var m = Regex.Match(line, @"^job emote done: offline the local model got (\d+) LAUGH@YELLOW \(own seat shown\); online Mate's seat got LAUGH@YELLOW, TEXT_HELLO from (\d+) in room \d+, own seat: smile shown, phrase shown ""TEXT_HELLO""$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
        }
    }
}
