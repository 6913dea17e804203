/*
 * Ad dialog whose close button appears only after a countdown. Show hides the timer and close
 * button, fills the timer text with _timeShowAds and stretches the dialog over its parent.
 * ShowingComplete then starts a coroutine task that waits half a second, counts down _timeShowAds
 * seconds of unscaled time, and finally makes the close button visible and clickable. CompleteAds
 * reports ShowResult.Finished to the action set by SetResultAction, and clicking the ad opens the
 * market URL, falling back to the web URL if that call throws.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Dialogs
{
    public class ZentenexAdsDialog: BlankDialog
    {
        private readonly ITask _task;

        [SerializeField]
        private float _timeShowAds;
        
        [Header("Visual")]
        [SerializeField]
        private CanvasGroup _timer;
        [SerializeField]
        private Text _timerValue;
        [SerializeField]
        private Image _timerCircleValue;
        [SerializeField]
        private CanvasGroup _closeBtn;

        [SerializeField]
        private string _urlGooglePlay;
        [SerializeField]
        private string _urlMarketGooglePlay;

        private Action<ShowResult> _onCloseAds;

        private ZentenexAdsDialog()
        {
            // The coroutine task wraps Logic once per instance and is started by ShowingComplete.
            _task = new TaskCoroutine(Logic);
        }

        public void SetResultAction(Action<ShowResult> onCloseAds)
        {
            _onCloseAds = onCloseAds;
        }

        public override IEnumerator Show()
        {
            _timer.alpha = 0;
            _closeBtn.alpha = 0;
            _timerCircleValue.fillAmount = 1;
            _closeBtn.blocksRaycasts = false;
            _timerValue.enabled = false;
            _timerValue.text = _timeShowAds.ToString("F0");
            
            var rt = (RectTransform) transform;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = rt.offsetMax = Vector2.zero;
            rt.ForceUpdateRectTransforms();
            
            return base.Show();
        }

        public void ShowingComplete()
        {
            _task.Start();
        }

        public void CompleteAds()
        {
            // Nothing happens if no result action was set.
            if (_onCloseAds != null)
                _onCloseAds.Invoke(ShowResult.Finished);
        }

        private IEnumerator Logic()
        {
            //Ожидание готовности баннера
            float time = Time.unscaledTime + 0.5f;

            while (Time.unscaledTime < time)
            {
                yield return null;
            }

            _timer.alpha = 1;
            _timerValue.enabled = true;
            time = Time.unscaledTime + _timeShowAds;

            // Unscaled time keeps the countdown running while Time.timeScale is 0; with 5 s total
            // and 1.4 s left, the text reads 1 and fillAmount is 0.28.
            while (Time.unscaledTime < time)
            {
                yield return null;

                float timeLeft = Mathf.Max(0, time - Time.unscaledTime);
                _timerValue.text = timeLeft.ToString("F0");
                _timerCircleValue.fillAmount = timeLeft / _timeShowAds;
            }
            
            _timerValue.enabled = false;
            // The close button becomes clickable only here, after the countdown has ended.
            _closeBtn.blocksRaycasts = true;
            _closeBtn.alpha = 1;
        }

        public void OnAdsClick()
        {
            try
            {
                Application.OpenURL(_urlMarketGooglePlay);
            }
            catch
            {
                Application.OpenURL(_urlGooglePlay);
            }
        }
    }
}
