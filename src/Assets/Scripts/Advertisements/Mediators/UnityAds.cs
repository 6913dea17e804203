/*
 * Mediator backed by Unity Ads, which maps AdsTypes to Unity placement ids. Show records the
 * callback, marks this mediator as showing and calls Advertisement.Show. The result comes back
 * through HandleShowResult into ExecuteCallback.
 */
using System;
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.Advertisements;


namespace Assets.Scripts.Advertisements.Mediators
{
    public sealed class UnityAds : AdsMediator
    {
        #region Private members

        private readonly ShowOptions _options;
        [SerializeField]
        private string _anrdroidKey;
       
        /// <summary>
        /// Only RewardedVideo has a placement id; other types throw KeyNotFoundException in Show
        /// and IsReady.
        /// </summary>
        private static readonly Dictionary<AdsTypes, string> AdsTypesDic = new Dictionary<AdsTypes, string>
        {
            {AdsTypes.RewardedVideo,  "rewardedVideo"}
        };

        #endregion
        
        private UnityAds()
        {
            // The show options are built once, and every ad uses them to send its result to
            // HandleShowResult.
            _options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };            
        }

        private void PrintDebugInfo()
        {
            SyrinoLogger.LogWarning("UnityAds support: " + Advertisement.isSupported);
            SyrinoLogger.LogWarning("UnityAds isInitialized: " + Advertisement.isInitialized);
            SyrinoLogger.LogWarning("UnityAds Placement state: " +
                                 Advertisement.GetPlacementState(AdsTypesDic[AdsTypes.RewardedVideo]));
        }

        public override bool Show(AdsTypes type, Action<ShowResult> resultCallback = null)
        {
            var adsTypeString = AdsTypesDic[type];

            if (IsReady(type))
            {
                var showOptions = _options;
                RegisterCallback(type, resultCallback);
                // State is set before Advertisement.Show so that ExecuteCallback's guard passes
                // even if the result arrives at once.
                IsShowingAds = true;
                
                AdsMediator.CurrentUseMediator = this;

                Advertisement.Show(adsTypeString, showOptions);                

                return true;
            }

            return false;
        }

        public override string Id => "UnityAds";

        public override bool IsSupport() 
        {
            return true;
        }

        public override void Init()
        {   
            bool testMode = false;
            // Initialises with the serialized key and test mode off.
            Advertisement.Initialize(_anrdroidKey, testMode);
        }

        public override bool IsReady(AdsTypes type)
        {
            // Ready only when this mediator is not showing an ad and Unity Ads reports the
            // placement ready.
            return base.IsReady(type) && IsReady(AdsTypesDic[type]);
        }

        private static bool IsReady(string type)
        {            
            SyrinoLogger.LogWarning("UnityAds::IsReady: " + Advertisement.IsReady(type));
            return Advertisement.IsReady(type);
        }

        #region Private tools

        private void HandleShowResult(ShowResult result)
        {
            // Always reported as RewardedVideo, the only mapped type; logging happens after the
            // callback has been queued.
            ExecuteCallback(AdsTypes.RewardedVideo, result);
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }
        }

        #endregion        
    }
}
