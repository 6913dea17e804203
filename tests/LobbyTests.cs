using Xunit;
using Xunit.Abstractions;

namespace Durak.Tests
{
    /// <summary>The lobby's own jobs (host/LobbyJobs.cs), run from the program's start in a host process of their own.</summary>
    [Collection("UnityEngine player loop")]
    public class LobbyTests
    {
        private readonly ITestOutputHelper _output;

        public LobbyTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>The back key on the lobby's root screen shows the exit dialog with its content; its cancel button hides it.</summary>
        [Fact]
        public void TheBackKeyOnTheLobbysRootScreenShowsTheExitDialogAndCancelHidesIt()
        {
            var line = Jobs16To23Tests.RunJob(_output, "exit");
            Assert.Equal("job exit done: the back key showed ExitAppDialog over SelectTableActivity with its content ExitAppView (in the dialog ExitAppDialog, on screen True); " +
                         "the cancel button hid it, showing SelectTableActivity", line);
        }
    }
}
