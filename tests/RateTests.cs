using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>Job 24, the rate dialog after three wins in a row, run from the program's start in a host process per job (`--job NAME`).</summary>
    [Collection("UnityEngine player loop")]
    public class RateTests
    {
        private readonly ITestOutputHelper _output;

        public RateTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// Three demonstration deals won from the lobby, each left for the lobby (the offline wins counted by
        /// TableUISystem's GameEnded listener): back in the lobby after the third the rate dialog shows, its dislike button
        /// closes it, and after a fourth win it does not show again.
        /// </summary>
        [Fact]
        public void Job24_ThreeWinsInARowShowTheRateDialogOnceAndDislikeClosesIt()
        {
            var line = Jobs16To23Tests.RunJob(_output, "rate", frames: 4000, waitMs: 180000);
            Assert.Matches(new Regex(@"^job rate done: won (\w+) first, streak 1; \1 first, streak 2; \1 first, streak 3; \1 first, streak 4; best streak 4; " +
                                     @"the rate dialog showed back in the lobby after game 3; its dislike button closed it, RateDialogShow 1$"), line);
        }

        /// <summary>With two wins in a row stored in the data folder, a third shows the rate dialog, whose like button opens the store's page.</summary>
        [Fact]
        public void Job24_TheRateDialogsLikeButtonOpensTheStorePage()
        {
            var dir = Directory.CreateTempSubdirectory("durak-rate-").FullName;
            try
            {
                var save = new Zentenex.Modules.IOHelper.DictionarySaver(Path.Combine(dir, "ClientSave.data"));
                save.SetInt("victoriousSeriesCount", 2L);
                save.SetInt("victoriousSeriesCountMax", 2L);
                save.Save();
                var line = Jobs16To23Tests.RunJob(_output, "rate-like", frames: 4000, waitMs: 120000, extraArgs: $" --data \"{dir}\"");
                Assert.Matches(new Regex(@"^job rate-like done: stored streak 2, best 2; won \w+ first, streak 3; the rate dialog showed back in the lobby after game 1; " +
                                         @"its like button opened market://details\?id=\S+ and closed it, RateDialogShow 1$"), line);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
