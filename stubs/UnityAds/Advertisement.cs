// Stand-in for UnityEngine.Advertisements (Unity Ads): initialization, placement readiness and showing an ad, with no ad service behind it.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public enum PlacementState { Ready, NotAvailable, Disabled, Waiting, NoFill }

    public class ShowOptions
    {
        /// <summary>Told how the ad ended, on the main thread.</summary>
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// Every placement is ready once Initialize has been called, unless the ad network has no fill
    /// (`DURAK_ADS_NO_FILL=1`): then none is ever ready. An ad shown plays nothing and reports Finished through the
    /// options' callback on the next frame (Failed when Ads is not initialized or has no fill).
    /// </summary>
    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }

        public static bool isInitialized { get; private set; }

        /// <summary>No ad service is reached, so the game id and test mode are not used.</summary>
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        /// <summary>The ad network has no ad for any placement (`DURAK_ADS_NO_FILL=1`).</summary>
        static bool NoFill { get { return Environment.GetEnvironmentVariable("DURAK_ADS_NO_FILL") == "1"; } }

        public static bool IsReady(string placementId) { return isInitialized && !NoFill; }

        public static PlacementState GetPlacementState(string placementId) { return !isInitialized ? PlacementState.NotAvailable : NoFill ? PlacementState.NoFill : PlacementState.Ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            var callback = showOptions == null ? null : showOptions.resultCallback;
            if (callback == null) return;
            Action run = null;
            run = () =>
            {
                Engine.FrameUpdated -= run;
                try { callback(result); }
                catch (Exception e) { Debug.LogException(e); }
            };
            Engine.FrameUpdated += run;
        }
    }
}
