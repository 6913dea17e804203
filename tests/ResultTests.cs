using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Job 7's end at an online table, run from the program's start in its own host process: the game played by touches
    /// to its end against the server stand-in's bot, the results shown (GameResultSystem, the rank window), and the
    /// repeat game at the same table readied and started on the server.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class ResultTests
    {
        private readonly ITestOutputHelper _output;

        public ResultTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// The game ends with the local seat's prize on the server and the client alike, the results show a row for each
        /// seat and the rank window, and the repeat game starts in the same room. As the game ends the action button and every
        /// seat's action note are hidden.
        /// </summary>
        [Fact]
        public void Job7_OnlineGameIsPlayedToItsEndItsResultsShownAndRepeated()
        {
            var line = Jobs16To23Tests.RunJob(_output, "online-end", waitMs: 120000);
            var m = Regex.Match(line, @"^job online-end done: (\d+) rounds, result [^:]*: (.+); at its end action button hidden, action notes hidden of [2-6] seats; shown (1 \S+ [+-]?\d+, 2 \S+ [+-]?\d+); rank window shown; " +
                                      @"server chips (\d+) -> (\d+), client chips (\d+), games 1; repeat game readied, second game started on the server in the same room, 2 table setups$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[1].Value) >= 1);
            var prize = Regex.Matches(m.Groups[2].Value, @"\d (\S+) (-?\d+)").Cast<Match>().Single(p => !p.Groups[1].Value.StartsWith("Bot")).Groups[2].Value;
            Assert.Equal(long.Parse(m.Groups[4].Value) + long.Parse(prize), long.Parse(m.Groups[5].Value));
            Assert.Equal(m.Groups[5].Value, m.Groups[6].Value);
        }
    }
}
