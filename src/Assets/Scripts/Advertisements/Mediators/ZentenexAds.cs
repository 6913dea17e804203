/*
 * Fallback mediator that is always supported. Show starts a coroutine task, which first puts up a
 * waiting overlay. It then polls every other mediator for about five seconds and hands the request
 * to the first one that is ready. If none becomes ready, it opens a ZentenexAdsDialog, and the
 * dialog's result goes through ExecuteCallback.
 */
using System;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Views;
using Extensions.Tasks;
using UINavigator.Core;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Advertisements.Mediators
{
    public class ZentenexAds : AdsMediator
    {
        public override string Id => "ZentenexAds";

        private ZentenexAds()
        {
            _tryRunAnyAdsTask = new TaskCoroutineArgs<AdsTypes, Action<ShowResult>>(TryRunAnyAds);
        }

        public override bool IsSupport()
        {
            return true;
        }

        public override void Init()
        {
        }

        public override bool Show(AdsTypes type, Action<ShowResult> resultCallback = null)
        {
            _tryRunAnyAdsTask.SetInvokeArg(type, resultCallback).Start();
            return true;
        }

        #region Private tools

        private readonly TaskCoroutineArgs<AdsTypes, Action<ShowResult>> _tryRunAnyAdsTask;

        private System.Collections.IEnumerator TryRunAnyAds(AdsTypes type, Action<ShowResult> resultCallback = null)
        {
            var timeMax = 5f;
            const float step = 0.5f;
            var adsManager = AdsManager.Instance;
            var waitingView = OverlayWaitingView.Get("NormalView");
            const string message = "Поиск рекламы...";
            if (waitingView != null)
            {
                waitingView.Show(message);
            }

            // Marking this mediator as showing makes IsShowingAds true, and makes this mediator's
            // own IsReady false, while the search runs.
            CurrentUseMediator = this;
            IsShowingAds = true;

            // timeMax falls by 0.5 from 5, so the loop runs 11 times, about 5.5 seconds. Unscaled
            // time keeps it running while the game is paused.
            while (timeMax >= 0)
            {
                var timeNext = UnityEngine.Time.unscaledTime + step;

                yield return null;

                while (UnityEngine.Time.unscaledTime < timeNext)
                {
                    yield return null;
                }

                timeMax -= step;

                foreach (var mediator in adsManager.AllMediators())
                {
                    // This mediator is skipped by Id so it cannot hand the request to itself.
                    if (mediator.Id == this.Id) continue;
                    if (mediator.IsReady(type))
                    {
                        if (waitingView != null)
                        {
                            waitingView.Hide(message);
                        }

                        // Clearing the flag first means this mediator's ExecuteCallback will
                        // ignore any result; the other mediator reports it.
                        IsShowingAds = false;

                        mediator.Show(type, resultCallback);
                        yield break;
                    }
                }
            }

            if (waitingView != null)
            {
                waitingView.Hide(message);
            }

            // The callback is registered before the dialog opens, so OnCloseAds can find it
            // through ExecuteCallback.
            RegisterCallback(type, resultCallback);

            var dialog = UI.Views.UIPool.UINavigatorData.GetViewByType<UI.Dialogs.ZentenexAdsDialog>();

            dialog.SetResultAction(OnCloseAds);
            NavigationController.Instance.Show(dialog, view => dialog.ShowingComplete(), false);
        }

        private void OnCloseAds(ShowResult showResult)
        {
            // The dialog's result is always reported as RewardedVideo, whatever type was
            // requested.
            ExecuteCallback(AdsTypes.RewardedVideo, showResult);
        }

        #endregion
    }
}
