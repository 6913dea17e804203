/*
 * Counts down to a deadline of activation time plus period, measured against ServerTimeTimer's
 * current Unix time, and recomputes the remaining time on each Elapsed tick of that timer. Start
 * or Reset hooks the tick. While time remains, each tick refreshes FormattedTimeLeft and raises
 * Elapsed with the timer's type; the tick that brings it to zero or below raises Stopped instead.
 * Stop unhooks the tick and raises Stopped.
 */
using System;
using Assets.Converters;
using Assets.ServerTimeService;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts.Timers
{
    class OfferTimer
	{
		public event Action<TimerType, string> Elapsed;
		public event Action<TimerType> Stopped;

		private long _activationTime;
		private long _period;
		private TimerType _timerType;

		public OfferTimer(long activationTime, long period, TimerType timerType)
		{
			_activationTime = activationTime;
			_period = period;
			_timerType = timerType;
		}
		

        public long TimeLeft {
            get; private set;
        }
		public string FormattedTimeLeft
		{
			get; private set;
		}

        public void Start()
        {
            // Removing the handler before adding it keeps a single handler when Start is called
            // again on a running timer.
            ServerTimeTimer.Instance.Elapsed -= OnServerTimeElapsed;
            ServerTimeTimer.Instance.Elapsed += OnServerTimeElapsed;
            TimeLeft = _activationTime + _period - ServerTimeTimer.Instance.CurrentUnixTime;
            UpdateFormattedTime();

            // A deadline already in the past stops at once, so Stopped fires from inside Start.
            if (TimeLeft <= 0)
            {
                Stop();
            }
        }

        public void Stop()
        {
            if (ServerTimeTimer.IsInitialized)
                ServerTimeTimer.Instance.Elapsed -= OnServerTimeElapsed;
            Stopped?.Invoke(_timerType);
        }

        public void Reset(long newActivationTime, long newPeriod)
        {
            ServerTimeTimer.Instance.Elapsed -= OnServerTimeElapsed;
            ServerTimeTimer.Instance.Elapsed += OnServerTimeElapsed;
            _activationTime = newActivationTime;
            _period = newPeriod;

            TimeLeft = _activationTime + _period - ServerTimeTimer.Instance.CurrentUnixTime;
            UpdateTimerText();
        }

        private void OnServerTimeElapsed()
        {
            // Once TimeLeft has reached zero, later ticks do nothing, so Stopped is raised here
            // only on the tick that crosses zero.
            if (TimeLeft > 0)
            {
                TimeLeft = _activationTime + _period - ServerTimeTimer.Instance.CurrentUnixTime;

                if (TimeLeft <= 0)
                {
                    Stopped?.Invoke(_timerType); 
                }
                else
                {
                    UpdateTimerText();
                }
            }
        }
        private void UpdateTimerText()
        {
            UpdateFormattedTime();
            Elapsed?.Invoke(_timerType, FormattedTimeLeft);
        }

        private void UpdateFormattedTime()
        {
            var time = DateConverter.FromUnixTimeMilliseconds(Math.Max(TimeLeft, 0));
            // The day of the converted date starts at 1, so one is taken off to get whole days,
            // and TotalHours folds them into the hours. Day 2 at 3:05:09 gives 27:05:09.
            var timeSpan = new TimeSpan(time.Day - 1, time.Hour, time.Minute, time.Second);

            FormattedTimeLeft = string.Format("{0}:{1}:{2}", GetFormattedTimeValue((int)timeSpan.TotalHours), GetFormattedTimeValue(timeSpan.Minutes), GetFormattedTimeValue(timeSpan.Seconds));
        }

        private string GetFormattedTimeValue(int time)
        {
            // Pads one-digit values with a leading zero, so 7 becomes "07" while 27 and 105 stay
            // as they are.
            return time.ToString().Length >= 2 ? time.ToString() : ("0" + time);
        }
    }
}
