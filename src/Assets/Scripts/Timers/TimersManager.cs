using System.Collections.Generic;
using System.Linq;
using Assets.Converters;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.Timers
{
    class TimersManager : InstanceBase<TimersManager>
    {
		public override void Init()
		{
			base.Init();
			_timers = new Dictionary<TimerType, OfferTimer>();
			_timersSubscribers = new Dictionary<TimerType, List<IOfferTimerSubscriber>>();
		}

		public void OnDestroy()
		{
			foreach (var timer in _timers.Values)
				{
					timer.Stop();
					timer.Elapsed -= OnTimerElapsed;
					timer.Stopped -= OnTimerStopped;
				}
				_timers.Clear();
				_timersSubscribers.Clear();
		}

		public void LaunchTimer(TimerType timerKey, long activationTime, long period = 0)
        {
			if (_timers.ContainsKey(timerKey))
				return;
            var timer = new OfferTimer(activationTime, period, timerKey);
			_timers.Add(timerKey, timer);
			timer.Elapsed += OnTimerElapsed;
			timer.Stopped += OnTimerStopped;
			timer.Start();
        }

		private void OnTimerElapsed(TimerType timerKey, string time)
		{
			if(_timersSubscribers.ContainsKey(timerKey) == false)
				return;
			
			Dispatcher.InvokeAsync(() =>
			{			
				foreach (var subscriber in _timersSubscribers[timerKey])
				{
					subscriber.OfferTimerElapsed(timerKey, time);
				}
			});
			
		}

		private void OnTimerStopped(TimerType timerKey)
		{
			if(_timersSubscribers.ContainsKey(timerKey) == false)
				return;
			
			Dispatcher.InvokeAsync(() =>
			{
				foreach (var subscriber in _timersSubscribers[timerKey])
				{
					subscriber.OfferTimerStopped(timerKey);
				}
			});
			
		}

		public void StopTimer(TimerType timerKey)
		{
			if (!_timers.ContainsKey(timerKey))
			{
#if DEVELOPMENT_BUILD || ENABLE_LOGGER
				SyrinoLogger.LogWarning("StopTimer::Timer with key " + timerKey + " not found in timers dictionary");
#endif
				return;
			}

			OfferTimer offerTimer = _timers[timerKey];
            offerTimer.Stop();
			_timers.Remove(timerKey);
		}

		public void ResetTimer(TimerType timerKey, long newActivationTime, long newPeriod)
        {
			if (!_timers.ContainsKey(timerKey))
			{
#if DEVELOPMENT_BUILD || ENABLE_LOGGER
				SyrinoLogger.LogWarning("ResetTimer::Timer with key " + timerKey + " not found in timers dictionary");
#endif
				return;
			}
			_timers[timerKey].Reset(newActivationTime, newPeriod);
		}

        public long GetTimerTimeLeft(TimerType timerKey)
		{
			if (!_timers.ContainsKey(timerKey))
			{
#if DEVELOPMENT_BUILD || ENABLE_LOGGER
				SyrinoLogger.LogWarning("GetTimerTimeLeft::Timer with key " + timerKey + " not found in timers dictionary");
#endif
				return 0;
			}
			else
			{
				return _timers[timerKey].TimeLeft;
			}
		}

		public string GetTimerFormattedTimeLeft(TimerType timerKey)
		{
			if(_timers.ContainsKey(timerKey) == false)
			{
#if DEVELOPMENT_BUILD || ENABLE_LOGGER
				SyrinoLogger.LogWarning("GetTimerFormattedTimeLeft::Timer with key " + timerKey + " not found in timers dictionary");
#endif
				return string.Empty;
			}

			return _timers[timerKey].FormattedTimeLeft;
		}

		public void AddSubscribtion(TimerType timerKey, IOfferTimerSubscriber subscriber)
		{
			if(!_timersSubscribers.ContainsKey(timerKey))
				_timersSubscribers.Add(timerKey, new List<IOfferTimerSubscriber>());

			if(_timersSubscribers[timerKey].Any(s => s.Equals(subscriber)))
				return;
			
			_timersSubscribers[timerKey].Add(subscriber);
		}

		public void RemoveSubscription(TimerType timerKey, IOfferTimerSubscriber subscriber)
		{
			if(_timersSubscribers.ContainsKey(timerKey) == false)
				return;
			
			_timersSubscribers[timerKey].Remove(subscriber);
		}

		private Dictionary<TimerType, OfferTimer> _timers;
		private Dictionary<TimerType, List<IOfferTimerSubscriber>> _timersSubscribers;
    }
}
