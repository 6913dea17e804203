using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Job 4 run from the program's start: the host (`--job bots`) starts the offline game from the lobby, the table's
    /// scenes load, the bots play and the host plays the local seat through the table's input system (touches on the
    /// cards, the action button), until the game ends. Each start runs in a process of its own.
    /// </summary>
    [Collection("Start")]
    public class TableTests
    {
        private readonly ITestOutputHelper _output;

        public TableTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// A whole game against bots; on its way the player drops a card where the rules refuse it, which comes back to the
        /// hand; his own seat shows his roles on its ring (PlayerAvatarSystem; the offline game runs no turn timer), and once
        /// no card can be played the action hint (PlayerActionHint) shows his role, by its text key (no translations here).
        /// </summary>
        [Fact]
        public void Job4_AGameAgainstBotsIsPlayedToItsEndAtTheTable()
        {
            var line = Jobs16To23Tests.RunJob(_output, "bots", 12000, 300000);
            var m = Regex.Match(line, @"^job bots done: (\d+) rounds, fool (.+), finished (.+), (\d+) moves by the player, a refused card back in the hand; " +
                                      @"own seat: ring (Attacker Defender|Defender Attacker), timer never shown, hint ""STATE_(ATTAKER|DEFENDER|THROW_UP)""$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[1].Value) > 0, line);
            Assert.True(int.Parse(m.Groups[4].Value) > 0, line);
            Assert.NotEqual(m.Groups[2].Value, m.Groups[3].Value);
        }

        /// <summary>The tutorial's demonstration game: its fixed deal against one bot, the player pressing ready first.</summary>
        [Fact]
        public void Job4_TheDemonstrationGameIsPlayedToItsEnd()
        {
            var line = Jobs16To23Tests.RunJob(_output, "demo", 12000, 300000);
            var m = Regex.Match(line, @"^job demo done: (\d+) rounds, fool (.+), finished (.+), (\d+) moves by the player(, a refused card back in the hand)?; own seat: .+$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[4].Value) > 0, line);
            Assert.NotEqual(m.Groups[2].Value, m.Groups[3].Value);
        }
    }
}
