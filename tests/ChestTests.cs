using System;
using System.Text.RegularExpressions;
using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>
    /// Jobs 19 and 20 (chests, collections and hats) run from the program's start, each in its own host process
    /// (`--job chest`, `--job hat`, `--job collections`), as Jobs16To23Tests runs the economy jobs.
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
            return Jobs16To23Tests.RunJob(_output, job, 3000, 90000);
        }

        /// <summary>
        /// Job 19 and its error path: a chest the player does not hold is refused (nothing given, no chest shown); a chest
        /// the server gives opens in the lobby, piece by piece as the player taps it, and its parts (the current collection's
        /// missing pieces) enter the collections, as the server's collections then tell too. A second chest gives the
        /// collection's last pieces: its completed dialog (server and client agreeing it is complete) and the next
        /// collection's dialog show, each closed by its button, and the chest's other parts (duplicates, paid in chips) play.
        /// </summary>
        [Fact]
        public void Job19_AGivenChestOpensIntoTheCollectionsCompletesOneAndOneNotHeldIsRefused()
        {
            const string spring = ", spring: 0/1 items complete, 0 pieces";
            const string half = "winter: 1/2 items complete, 4 pieces" + spring, full = "winter \\(complete\\): 2/2 items complete, 8 pieces" + spring;
            var line = RunJob("chest");
            var m = Regex.Match(line, @"^job chest done: chest0 not held: server chests 0, chips (\d+) -> (\d+), chest view not shown, client collections winter: 0/2 items complete, 0 pieces" + spring + "; " +
                                      @"wooden chest opened, 4 parts: hat_winter#0 hat_winter#1 hat_winter#2 hat_winter#3; server chests opened 1 of 1; " +
                                      $"client collections as it closed {half}; client collections {half}; " +
                                      @"golden chest opened, 8 parts: smile_snowman#0 smile_snowman#1 smile_snowman#2 smile_snowman#3( hat_winter#0\(duplicate\)){4}; server chests opened 2 of 2; " +
                                      $"client collections as it closed {full}; client collections {full}; " +
                                      $"CollectionCompletedDialog after 4 taps \\(COLLECTION_COMLETE_TITLE; server collections {full}; client collections {full}\\), " +
                                      @"then NextCollectionDialog \(COLLECTION_NEXT_TITLE, 1 item row\), then 4 more parts played; server chips 1000 -> 1200, client chips 1200; " +
                                      $"server collections {full}$");
            Assert.True(m.Success, line);
            Assert.Equal(m.Groups[1].Value, m.Groups[2].Value);
        }

        /// <summary>
        /// Job 20's collections screen: the lobby's button opens it; it lists the client's copy of the collections, then the
        /// items and pieces as the server holds them, with a piece the client had not heard of (the next collection under glass) and the store's chests for the current one; a chest bought is
        /// refused unpaid; a chest given adds its pieces to the list; the chest's help button shows its help text, which closes
        /// back to the screen; the close button returns to the lobby.
        /// </summary>
        [Fact]
        public void Job20_TheCollectionsScreenListsThePiecesTheServerHolds()
        {
            const string chests = "chests CHEST_TITLE_chest2 for 149.00 RUB, CHEST_TITLE_chest3 for 299.00 RUB; spring: hat_spring 0/4 (under glass)";
            Assert.Equal("job collections done: lists winter: hat_winter 0/4 smile_snowman 0/4, " + chests + ", then winter: hat_winter 0/4 smile_snowman 1/4, " + chests +
                         " (server collections winter: 0/2 items complete, 1 pieces, spring: 0/1 items complete, 0 pieces), the tutorial's collections page passed; " +
                         "chest purchase durak.chest2 started, answered unpaid: server chests 0, purchases 0, showing CollectionsActivity; " +
                         "after the chest winter: hat_winter complete smile_snowman 1/4, " + chests +
                         " (server collections winter: 1/2 items complete, 5 pieces, spring: 0/1 items complete, 0 pieces); " +
                         "chest help showed \"Text\", closed to CollectionsActivity; closed, showing AuthenticationActivity", RunJob("collections"));
        }

        /// <summary>Job 20: the hat the chest completed is available in the collections; picking it in the profile puts it on.</summary>
        [Fact]
        public void Job20_PickingACompletedHatPutsItOn()
        {
            Assert.Equal("job hat done: server hat hat_winter; client hat hat_winter, hats available hat_winter", RunJob("hat"));
        }
    }
}
