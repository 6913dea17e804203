using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Job 10 (record and replay a game) runs from the program's start in a host process of its own (`--job replay`), as
    /// <see cref="Jobs16To23Tests"/> runs its jobs.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class RecorderTests
    {
        private readonly ITestOutputHelper _output;

        public RecorderTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// Job 10: the online game's record, with the player's error report, is written when the game is paused, posted
        /// to the settings' GameRecordUri (a loopback listener) when the table is left, and replayed from its file at the
        /// table: each recorded table setup and move reaches the table's model. The report played the table's record-sending
        /// banner (SystemMessages), which hid again.
        /// </summary>
        [Fact]
        public void Job10_TheReportedGameIsWrittenPostedAndReplayedIntoTheTable()
        {
            var line = Jobs16To23Tests.RunJob(_output, "replay", 3600, 60000);
            var m = Regex.Match(line, @"^job replay done: record written to tmp/game_[0-9a-f-]+, (\d+) messages, exceptions Warning UserError; record-sending banner shown, then hidden; " +
                                      @"posted POST /gamerecord \(application/json\): player (\d+), (\d+) messages, exceptions Warning UserError; " +
                                      @"replayed into the table's model: TableSetupFinished (\d+) of (\d+), ElementMoved (\d+) of (\d+)$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[3].Value) >= int.Parse(m.Groups[1].Value), line);
            Assert.Equal("1", m.Groups[5].Value);
            Assert.Equal(m.Groups[5].Value, m.Groups[4].Value);
            Assert.True(int.Parse(m.Groups[7].Value) >= 2, line);
            Assert.Equal(m.Groups[7].Value, m.Groups[6].Value);
        }
    }
}
