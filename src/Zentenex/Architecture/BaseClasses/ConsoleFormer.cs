using System;
using Assets.Multiplayer.Service;

namespace Zentenex.Architecture.BaseClasses
{
    /// <summary>
    /// Switches set from the debug console, and the models' response handlers through which a
    /// response formed in the console is run at once.
    /// </summary>
    public static class ConsoleFormer
    {
        private static Action<Response> _executeResponse;

        /// <summary>
        /// An offline game where every seat is a bot, the local player included.
        /// </summary>
        public static bool IsOnlyBotsGame { get; set; }

        /// <summary>
        /// The saved tutorial is reset on the next save.
        /// </summary>
        public static bool NeedToResetTutorial { get; set; }

        public static bool IsShowTutorialOnLaunch { get; set; }

        /// <summary>
        /// Each model registers its handler once; a handler given again is not added twice.
        /// </summary>
        public static void SetExecuteResponse(Action<Response> executeResponse)
        {
            _executeResponse -= executeResponse;
            _executeResponse += executeResponse;
        }

        /// <summary>
        /// Runs the response through every registered handler.
        /// </summary>
        public static void ExecuteResponse(Response response)
        {
            _executeResponse?.Invoke(response);
        }
    }
}
