/*
 * Base for ad providers. Show registers a callback in a static table that all mediators share,
 * with one slot per ad type. A later registration for the same type replaces the earlier one. The
 * subclass then calls ExecuteCallback when the ad ends. CurrentUseMediator and IsShowingAds track
 * the ad currently on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Advertisements.Mediators
{
    /// <summary>
    /// https://docs.unity3d.com/Manual/UnityAds.html
    /// </summary>
    public abstract class AdsMediator : MonoBehaviour
    {
        private static readonly Dictionary<AdsTypes, Action<ShowResult>> ResultCallback =
            new Dictionary<AdsTypes, Action<ShowResult>>();

        public static AdsMediator CurrentUseMediator { get; protected set; }

        public bool IsShowingAds { get; protected set; }

        public abstract string Id { get; }

        public abstract bool IsSupport();

        public abstract void Init();

        /// <summary>
        /// Base readiness only rules out an ad already showing on this instance; subclasses add
        /// provider checks.
        /// </summary>
        public virtual bool IsReady(AdsTypes type)
        {
            return !IsShowingAds;
        }

        public abstract bool Show(AdsTypes type, Action<ShowResult> resultCallback = null);

        protected void RegisterCallback(AdsTypes type, Action<ShowResult> resultCallback)
        {
            ResultCallback[type] = resultCallback;
        }

        protected void ExecuteCallback(AdsTypes type, ShowResult result)
        {
            // Calls made when this instance is not showing an ad are ignored, so a second result
            // for the same ad is dropped.
            if (!IsShowingAds) return;
            // Showing state is cleared at once, before the deferred callback runs, so a new ad can
            // be requested immediately.
            AdsMediator.CurrentUseMediator = null;
            IsShowingAds = false;

            Dispatcher.InvokeAsync(() =>
            {
                // The subclass hook runs before the caller's callback. The slot is then set to
                // null, so each registered callback fires only once.
                OnExecuteCallback(type, result);
                
                if (ResultCallback.ContainsKey(type))
                {
                    var callback = ResultCallback[type];
                    callback?.Invoke(result);
                    ResultCallback[type] = null;
                }
            });
        }

        protected virtual void OnExecuteCallback(AdsTypes type, ShowResult result)
        {
        }
    }
}
