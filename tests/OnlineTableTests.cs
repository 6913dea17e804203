using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 7 to 9 at an online table, run from the program's start: the host (`--job NAME`) boots to the lobby against
    /// the server stand-in, starts a quick game, and plays at the table through its views and input systems against the
    /// stand-in's bots; each job runs in its own host process.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class OnlineTableTests
    {
        private readonly ITestOutputHelper _output;

        public OnlineTableTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// Job 7: quick game, ready at the table, the local seat's moves taken by the server, the game surrendered through
        /// the back button's dialog (the bet lost on the server), back in the lobby with no room. Before the player was ready,
        /// Mate sat down at his table and left it: the table showed each in a presence hint with his name (SystemMessages),
        /// then the bot sitting down. The table showed the signal bar (ConnectionSystem; the TCP client keeps no ping or pong
        /// times, so it falls to Bad) and the player's own seat with his role on its ring and his turn timer counting down
        /// from the server's turn time (PlayerAvatarSystem).
        /// </summary>
        [Fact]
        public void Job7_OnlineGameIsReadiedPlayedSurrenderedAndLeft()
        {
            var line = Jobs16To23Tests.RunJob(_output, "online", waitMs: 300000);
            var m = Regex.Match(line, @"^job online done: ready, (\d+) moves by the local seat, (\d+) rounds, result surrendered, left; server chips (\d+) -> (\d+), games 1, room none; " +
                                      @"Mate sat down and left; hints ""PLAYER_ADD_TO_ROOM"" Mate, ""PLAYER_EXIT_ROOM"" Mate(?:, ""PLAYER_ADD_TO_ROOM"" Bot\d+)+; " +
                                      @"signal bar [1-4] of 4 bars, Bad; own seat: ring (Attacker|Defender|ThrowUp)( \w+)*, timer 30 to (\d+) s, hint (never shown|""STATE_\w+"")$");
            Assert.True(m.Success, line);
            Assert.True(int.Parse(m.Groups[1].Value) >= 3);
            Assert.InRange(int.Parse(m.Groups[7].Value), 1, 30);
            Assert.Equal(long.Parse(m.Groups[3].Value) - new StandIns.GameServerState().LeagueBets[0], long.Parse(m.Groups[4].Value));
        }

        /// <summary>
        /// Job 8: the connection drops during the game and comes back; the client signs in again and continues the game
        /// (ContinueGame), whose moves the server takes again. While the connection is cut the table shows its overlay
        /// (ConnectionStatusView) and the own seat's disconnected stub (PlayerAvatarSystem); once it is back the overlay is gone.
        /// </summary>
        [Fact]
        public void Job8_AGameInProgressContinuesAfterAReconnect()
        {
            var line = Jobs16To23Tests.RunJob(_output, "reconnect", waitMs: 300000);
            var m = Regex.Match(line, @"^job reconnect done: connection cut during the game and back, game continued \((\d+) ContinueGame\), (\d+) moves by the local seat after it, result surrendered, left; server chips \d+ -> \d+, games 1, room none; " +
                                      @"connection lost overlay shown while cut, hidden once back; own seat: ring (Attacker|Defender|ThrowUp)( \w+)*, timer 30 to \d+ s, hint .+, disconnected stub shown$");
            Assert.True(m.Success, line);
            Assert.Equal("1", m.Groups[1].Value);
            Assert.True(int.Parse(m.Groups[2].Value) >= 3);
        }
    }
}
