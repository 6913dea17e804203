using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 23 (tutorial) and 10 (game record) run from the program's start, each in its own host process (`--job NAME`),
    /// as <see cref="Jobs16To23Tests"/> runs its jobs.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class TutorialTests
    {
        private readonly ITestOutputHelper _output;

        public TutorialTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>Runs the host with the job (and a data folder) in a process of its own; returns its "job NAME ..." line; the start must end well.</summary>
        private string RunJob(string job, string dataDir = null)
        {
            return Jobs16To23Tests.RunJob(_output, job, frames: 6000, extraArgs: dataDir == null ? "" : $" --data \"{dataDir}\"");
        }

        /// <summary>
        /// Job 23 from the start: a new account with the tutorial to do is greeted in the lobby (raised at sign-in,
        /// AuthManager.OnAuthorized), led by the pages to the new game screen and the demonstration game against Даша, who
        /// plays by DashaBot's personality (ready button,
        /// swipe, pass), plays it to its end, is led back to the lobby, signs in on the sign-in page's screen, names himself,
        /// opens the shop where the pages point, and the last page gives the tutorial chips (GiveTutorialChips) and
        /// completes the tutorial (TutorialCompleted).
        /// </summary>
        [Fact]
        public void Job23_ANewAccountGoesThroughTheTutorialAndItsDemonstrationGameToTheTutorialChips()
        {
            var line = RunJob("tutorial");
            var m = Regex.Match(line, @"^job tutorial done: pages Greeting, BeginNewGame, ChoosePlayersCount, BeginNewGameEnd, ReadyButton, SwipingTutor, Beated, ExitGame, AuthenticationActivity, ChangeName, Shop, GiveChips; chain finished True, greeting passed True, pages waiting .*; server chips (\d+), tutorial completed True; client chips (\d+); demonstration bot Даша DashaBot$");
            Assert.True(m.Success, line);
            var rules = new StandIns.GameServerState();
            Assert.Equal((rules.StartChips + rules.TutorialChips).ToString(), m.Groups[1].Value);
            Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
        }

        /// <summary>
        /// Job 23's end: the app restarted while the tutorial's last page was due (its saved checkpoint, ClientOnlySaver's
        /// "TutorialPage"); the player opens the shop, the page shows there, a tap gives the tutorial's chips
        /// (GiveTutorialChips) and the tutorial is stored completed (TutorialCompleted).
        /// </summary>
        [Fact]
        public void Job23_RestartedAtItsLastPageTheShopGivesTheTutorialChipsAndCompletesIt()
        {
            var dir = Directory.CreateTempSubdirectory("durak-tutorial-").FullName;
            try
            {
                var save = new Zentenex.Modules.IOHelper.DictionarySaver(Path.Combine(dir, "ClientSave.data"));
                save.SetString("TutorialPage", "GiveChips");
                save.Save();
                var line = RunJob("tutorial", dir);
                var m = Regex.Match(line, @"^job tutorial done: pages GiveChips; chain finished True, greeting passed True, pages waiting (.*); server chips (\d+), tutorial completed True; client chips (\d+)$");
                Assert.True(m.Success, line);
                Assert.DoesNotContain("GiveChips", m.Groups[1].Value.Split(' '));
                var rules = new StandIns.GameServerState();
                Assert.Equal((rules.StartChips + rules.TutorialChips).ToString(), m.Groups[2].Value);
                Assert.Equal(m.Groups[2].Value, m.Groups[3].Value);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>Job 10: the recorder, in loop mode from the start, records the quick game the player starts.</summary>
        [Fact]
        public void Job10_TheQuickGameIsRecordedInLoopMode()
        {
            var line = RunJob("record");
            var m = Regex.Match(line, @"^job record done: loop mode True; recording True, record of player (\d+), \d+ messages, room (\w+)$");
            Assert.True(m.Success, line);
        }
    }
}
