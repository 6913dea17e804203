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
            return Jobs16To23Tests.RunJob(_output, job, extraArgs: dataDir == null ? "" : $" --data \"{dataDir}\"");
        }

        /// <summary>
        /// Job 23: a new account with the tutorial to do sees its greeting in the lobby (raised at sign-in,
        /// AuthManager.OnAuthorized), taps it away, and the chain goes on to the play button's page; nothing is completed
        /// or given yet.
        /// </summary>
        [Fact]
        public void Job23_ANewAccountIsGreetedByTheTutorialAndGoesOnToItsNextPage()
        {
            var line = RunJob("tutorial");
            var m = Regex.Match(line, @"^job tutorial done: pages Greeting; chain finished False, greeting passed True, pages waiting (.*); server chips (\d+), tutorial completed False; client chips (\d+)$");
            Assert.True(m.Success, line);
            Assert.Contains("BeginNewGame", m.Groups[1].Value.Split(' '));
            Assert.DoesNotContain("Greeting", m.Groups[1].Value.Split(' '));
            Assert.Equal(new StandIns.GameServerState().StartChips.ToString(), m.Groups[2].Value);
        }

        /// <summary>
        /// Job 23's second half: the app restarted at the tutorial's sign-in checkpoint (ClientOnlySaver's "TutorialPage",
        /// saved once the demonstration game was played); its page opens the sign-in activity, the player signs in with VK
        /// (BindProvider), names himself in the name page's dialog (ChangeName), taps the table list's chips button the shop
        /// page points at, and in the shop the last page gives the tutorial's chips (GiveTutorialChips) and the tutorial is
        /// stored completed (TutorialCompleted).
        /// </summary>
        [Fact]
        public void Job23_RestartedAtItsSignInPageThePlayerSignsInNamesHimselfAndTheShopGivesTheTutorialChips()
        {
            var dir = Directory.CreateTempSubdirectory("durak-tutorial-").FullName;
            try
            {
                var save = new Zentenex.Modules.IOHelper.DictionarySaver(Path.Combine(dir, "ClientSave.data"));
                save.SetString("TutorialPage", "AuthenticationActivity");
                save.Save();
                var line = RunJob("tutorial", dir);
                var m = Regex.Match(line, @"^job tutorial done: pages AuthenticationActivity, ChangeName, Shop, GiveChips; chain finished True, greeting passed True, pages waiting (.*); server chips (\d+), tutorial completed True; client chips (\d+)$");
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
