/*
 * Shows a "+ N" chips popup by playing its tween forward; once that play completes, Hide starts a
 * timer that plays the tween backwards after hideTimeout. The timer task is made on the first call
 * and reused, with its wait time refreshed on each call.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using Extensions.Tasks;
using Assets.Scripts.Extensions;

namespace Assets.Scripts.UI.Views.Lobby.IncreasePrize
{
    public class IncreasePrizePopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _chipsAmount;
        [SerializeField]
        private DOTweenAnimation _animator;

        private TimerTask _timerTask;

        public void SetActive(float hideTimeout, int chipsAmount)
        {
            if (_timerTask == null)
            {
                _timerTask = new TimerTask(hideTimeout, () =>
                {
                    if (!_animator.IsDestroy())
                    {
                        _animator.DOPlayBackwards();
                    }
                });
            }

            _timerTask.UpdateWaitTime(hideTimeout);

            _animator.DOPlayForward();
            _animator.hasOnComplete = true;
            // Removing before adding keeps a single Hide listener across repeated calls.
            _animator.onComplete.RemoveListener(Hide);
            _animator.onComplete.AddListener(Hide);
            _chipsAmount.text = "+ " + chipsAmount;
        }

        public void Hide()
        {
            _animator.onComplete.RemoveListener(Hide);
            _timerTask.Start();
        }
    }
}
