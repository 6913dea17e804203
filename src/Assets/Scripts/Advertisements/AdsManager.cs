/*
 * Singleton that owns the ad mediators. At Init it prunes the list and initialises the rest.
 * Afterwards it routes requests to the first mediator, in list order, that is ready for a rewarded
 * video. That chosen mediator then handles showing the ad and reporting its result.
 */
using System.Collections.Generic;
using Assets.Scripts.Advertisements.Mediators;
using Assets.Scripts.Extensions;
using Assets.Scripts.UI;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Advertisements
{
    public class AdsManager : InstanceBase<AdsManager>
    {
        [SerializeField] private List<AdsMediator> _mediators = new List<AdsMediator>();
        
        /// <summary>
        /// True while whichever mediator last started an ad still reports it is showing.
        /// </summary>
        public static bool IsShowingAds => AdsMediator.CurrentUseMediator != null &&
                                           AdsMediator.CurrentUseMediator.IsShowingAds;

 
        /// <summary>
        /// The type argument is not used; the answer is only whether GetMediator finds a mediator
        /// ready for a rewarded video.
        /// </summary>
        public static bool IsReady(AdsTypes type)
        {
            var mediator = GetMediator();
            if (mediator == null)
            {
                SyrinoLogger.LogWarning("DEBUG_ADS::IsReady() Mediator is NULL");
            }
            else
            {
                SyrinoLogger.LogWarning($"DEBUG_ADS::IsReady() Mediator is {mediator.GetType().Name}");
            }
            
            return mediator != null;
        }
        
        /// <summary>
        /// Unlike the one-argument overload, this asks the given mediator about the requested type.
        /// </summary>
        public static bool IsReady(AdsMediator mediator, AdsTypes type)
        {   
            if (mediator == null)
            {
                SyrinoLogger.LogWarning("DEBUG_ADS::IsReady() Mediator is NULL");
                return false;
            }
            SyrinoLogger.LogWarning($"DEBUG_ADS::IsReady() Mediator is {mediator.GetType().Name}");
            return mediator.IsReady(type);
        }

        /// <summary>
        /// When no mediator is ready, this returns without showing anything and resultCallback is
        /// never invoked.
        /// </summary>
        public static void Show(AdsTypes adsType, System.Action<ShowResult> resultCallback = null)
        {
            var mediator = GetMediator();
            if (mediator == null)
            {
                return;
            }
            mediator.Show(adsType, resultCallback);
        }

        #region Private tools

        /// <summary>
        /// Returns null before the singleton is initialised. Readiness is always checked for
        /// RewardedVideo, whatever type the caller wants.
        /// </summary>
        private static AdsMediator GetMediator()
        {
            if (!IsInitialized || _instance._mediators == null)
            {
                SyrinoLogger.LogWarning("DEBUG_ADS::GetMediator() Mediator is NULL");
                return null;
            }

            foreach (var mediator in _instance._mediators)
            {
                if (mediator != null && mediator.IsReady(AdsTypes.RewardedVideo))
                {
                    return mediator;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the live list, not a copy. ZentenexAds iterates it to find fallbacks.
        /// </summary>
        public IEnumerable<AdsMediator> AllMediators() => _mediators;

        public override void Init()
        {
            base.Init();
            
            if (_mediators != null)
            {
                // Walks backwards so that RemoveAt does not shift entries still to be visited.
                for (var i = _mediators.Count - 1; i >= 0; i--)
                {
                    AdsMediator mediator = _mediators[i];
                    // Entries for which IsDestroy is true are only removed from the list, while
                    // unsupported ones are also destroyed.
                    var destroy = mediator.IsDestroy();
                    if (!destroy && mediator.IsSupport())
                    {
                        mediator.Init();
                    }
                    else
                    {
                        _mediators.RemoveAt(i);                        
                        if (!destroy) Destroy(mediator);
                    }
                }
            }
        }

        #endregion
    }
}
