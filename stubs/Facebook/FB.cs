// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB.Init/ActivateApp and Utilities.TotalSeconds.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    /// <summary>
    /// No Facebook service is reached: Init records the app id and completes at once, and app
    /// activations are counted.
    /// </summary>
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static string AppId { get; private set; }
        public static int ActivationCount { get; private set; }

        public static void Init(string appId, string clientToken = null, bool cookie = true, bool logging = true, bool status = true,
            bool xfbml = false, bool frictionlessRequests = true, string authResponse = null, string javascriptSDKLocale = "en_US",
            HideUnityDelegate onHideUnity = null, InitDelegate onInitComplete = null)
        {
            AppId = appId;
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
            if (!IsInitialized) throw new InvalidOperationException("FB.ActivateApp called before FB.Init");
            ActivationCount++;
        }
    }

    public static class Utilities
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>Whole seconds from 1970-01-01 to the given time, as given (no time zone change).</summary>
        public static long TotalSeconds(DateTime dateTime)
        {
            return (long)(dateTime - Epoch).TotalSeconds;
        }
    }
}
