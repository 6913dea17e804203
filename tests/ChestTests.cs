using System;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 19 and 20 (chests, collections and hats) run from the program's start, each in its own host process
    /// (`--job chest`, `--job hat`), as Jobs16To23Tests runs the economy jobs.
    /// </summary>
    [Collection("UnityEngine player loop")]
    public class ChestTests
    {
        private readonly ITestOutputHelper _output;

        public ChestTests(ITestOutputHelper output)
        {
            _output = output;
        }

        private string RunJob(string job)
        {
            return Jobs16To23Tests.RunJob(_output, job);
        }

        /// <summary>
        /// Job 19 and its error path: a chest the player does not hold is refused (nothing given, no chest shown); a chest
        /// the server gives opens in the lobby, piece by piece as the player taps it, and its parts (the current collection's
        /// missing pieces) enter the collections, as the server's collections then tell too.
        /// </summary>
        [Fact]
        public void Job19_AGivenChestOpensIntoTheCollectionsAndOneNotHeldIsRefused()
        {
            var line = RunJob("chest");
            var m = Regex.Match(line, @"^job chest done: chest0 not held: server chests 0, chips (\d+) -> (\d+), chest view not shown, client collections winter: 0/2 items complete, 0 pieces; " +
                                      @"wooden chest opened, 4 parts: hat_winter#0 hat_winter#1 hat_winter#2 hat_winter#3; server chests opened 1 of 1; " +
                                      @"client collections as it closed winter: 1/2 items complete, 4 pieces; client collections winter: 1/2 items complete, 4 pieces$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
        }

        /// <summary>Job 20: the hat the chest completed is available in the collections; picking it in the profile puts it on.</summary>
        [Fact]
        public void Job20_PickingACompletedHatPutsItOn()
        {
            Assert.Equal("job hat done: server hat hat_winter; client hat hat_winter, hats available hat_winter", RunJob("hat"));
        }
    }
}
