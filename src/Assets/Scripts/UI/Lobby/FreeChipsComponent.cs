/*
 * Drives the lobby free-chips button. While the banner timer runs, the button shows a countdown.
 * Once the timer has stopped, it replays a waiting animation in a loop. On enable it subscribes to
 * the Banner timer of TimersManager and applies the current state at once, so the view is correct
 * before the first timer callback arrives. On disable it unsubscribes. The timer then calls
 * OfferTimerElapsed with the formatted time on each tick, or OfferTimerStopped when it ends, and
 * these two switch between the countdown block and the looping coroutine. OnUserInfoChanged is
 * separate and sets the shown chip amount from server config.
 */
using System;
using System.Collections;
using Assets.Scripts.Config;
using Assets.Scripts.Extensions;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Timers;
using Extensions.Tasks;
using Zentenex.Architecture.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;

namespace Assets.Scripts.UI.Lobby
{
    public class FreeChipsComponent : MonoBehaviour, IOfferTimerSubscriber
    {
        [SerializeField] private TextMeshProUGUI _freeChipsValue;
        [SerializeField] private GameObject _freeChipsTimerBlock;
        [SerializeField] private PlayableDirector _freeChipsWaitTake;
        [SerializeField] private TextMeshProUGUI _freeChipsTimeLeft;
        /// <summary>
        /// This pause is added after each full play of the timeline before it starts again. With a
        /// 2 s timeline and the default 5, a play begins every 7 s.
        /// </summary>
        [SerializeField, Range(.5f, 60f)] private float _nextPlayEffectCooldown = 5F;

        private TaskCoroutine _waitTakeTask;

        private void OnEnable()
        {
            // The coroutine wrapper is built once and reused across later enable and disable
            // cycles.
            if (_waitTakeTask == null)
            {
                _waitTakeTask = new TaskCoroutine(WaitTake);
            }
            InstanceBase<TimersManager>.Instance.AddSubscribtion(TimerType.Banner, this);
            var timerTimeLeft = InstanceBase<TimersManager>.Instance.GetTimerTimeLeft(TimerType.Banner);
            if (timerTimeLeft > 0)
            {
                OfferTimerElapsed(TimerType.Banner, InstanceBase<TimersManager>.Instance.GetTimerFormattedTimeLeft(TimerType.Banner));
            }
            else
            {
                OfferTimerStopped(TimerType.Banner);
            }
        }

        private void OnDisable()
        {
            // This guard stops teardown from calling into a TimersManager that is not initialized.
            if (InstanceBase<TimersManager>.IsInitialized)
            {
                InstanceBase<TimersManager>.Instance.RemoveSubscription(TimerType.Banner, this);
            }
        }

        public void OnUserInfoChanged()
        {
            if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("AdvChipsValues"))
            {
                var advertisingValues = InstanceBase<ConfigManager>.Instance.ServerConfigs["AdvChipsValues"];
                // The config list is indexed by the current league index, so it needs an entry for
                // every league the player can be in.
                _freeChipsValue.text = BigNumberToShortString.GetCompleteFormattedString(advertisingValues[PlayerDataStorage.CurrentLeagueIndex].ToString());
            }
        }

        public void OfferTimerElapsed(TimerType timerKey, string time)
        {
            _waitTakeTask?.Stop();

            // The timeline is rewound to time 0 and evaluated so that it rests on its first frame,
            // not mid-animation, while the countdown is shown.
            if (_freeChipsWaitTake.state == PlayState.Playing)
            {
                _freeChipsWaitTake.Stop();
                _freeChipsWaitTake.time = 0;
                _freeChipsWaitTake.Evaluate();
            }

            if (!_freeChipsTimerBlock.activeSelf)
            {
                _freeChipsTimerBlock.SetActive(true);
            }

            _freeChipsTimeLeft.text = time;
        }

        public void OfferTimerStopped(TimerType timerKey)
        {
            if (_freeChipsTimerBlock.activeSelf)
            {
                _freeChipsTimerBlock.SetActive(false);
            }

            _waitTakeTask?.Start();
        }

        private IEnumerator WaitTake()
        {
            // The loop period is read once, when the coroutine starts: the timeline duration plus
            // the cooldown.
            float time = (float)_freeChipsWaitTake.duration + _nextPlayEffectCooldown;
            while (true)
            {
                _freeChipsWaitTake.Play();
                yield return TaskHelper.WaitTime(time);
            }
        }
    }
}
