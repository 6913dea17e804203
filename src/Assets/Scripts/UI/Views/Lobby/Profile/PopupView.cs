/*
 * Shows a translated message by setting the Animator's "Show" bool, then hides it after a timeout
 * with a System.Timers.Timer. The timer's Elapsed callback runs on a thread-pool thread, so it
 * hands the hide to Dispatcher.InvokeAsync. Awake must run before SetActive, because Awake creates
 * the timer.
 */
using System.Timers;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Profile
{
    public class PopupView : MonoBehaviour
    {
        private const string MessageVisibleFlag = "Show";

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Text _label;
    
        private Timer _closeTimer;

        public void Awake()
        {
            _closeTimer = new Timer(1000);
            _closeTimer.Elapsed += OnCloseTimerElapsed;
        }

        private void OnCloseTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Stopping first keeps the auto-resetting timer from firing again, so each show gets
            // one hide.
            _closeTimer.Stop();
            Dispatcher.InvokeAsync(() => { SetActive( false, 0.0); });
        }

        public void SetActive(bool active, double hideTimeout)
        {
            if (_animator != null)
                _animator.SetBool(MessageVisibleFlag, active);

            if (active)
            {
                // The timeout is in milliseconds, so 1000 hides after one second.
                _closeTimer.Interval = hideTimeout;
                _closeTimer.Start();
            }
        }

        public void SetText(string key)
        {
            _label.text = ResourcesService.Translate(key);
        }
    }
}
