/*
 * Keeps a running server Unix time in milliseconds, counted from a start value passed to Begin.
 * Update adds 1000 ms and raises Elapsed each time a full second of unscaled time has built up.
 * OnApplicationPause adds the time spent minimized on resume. The clock does not advance while
 * CurrentUnixTime is 0 or below, or while paused.
 */
using System;
using Assets.Converters;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.ServerTimeService
{
    internal class ServerTimeTimer : InstanceBase<ServerTimeTimer>
    {
        private System.Timers.Timer _timer;
        private float _timePass;
        private bool _isPaused;
        private float _lastMinimizeTime;
        /// <summary>
        /// Holds the frame in which Begin ran so that Update in that same frame does not tick; -1
        /// means no frame is pending.
        /// </summary>
        private int _frameUsed = -1;

        public event Action Elapsed;

        public long CurrentUnixTime { get; private set; }
        public DateTime CurrentTime
        {
            get { return DateConverter.FromUnixTimeMilliseconds(CurrentUnixTime); }
        }

        private void OnApplicationPause(bool isGamePause)
        {
            _isPaused = isGamePause;

            if (isGamePause)
            {
                _lastMinimizeTime = Time.unscaledTime;
            }
            else
            {
                CurrentUnixTime += (long)((Time.unscaledTime - _lastMinimizeTime) * 1000f);
            }
        }

        public void Update()
        {
            // The marker is cleared on the first Update after Begin, whether or not that Update
            // falls in the same frame.
            if (_frameUsed > 0)
            {
                int currFrame = _frameUsed;
                _frameUsed = -1;
                if (currFrame == Time.frameCount) { return; }
            }

            if (CurrentUnixTime > 0 && !_isPaused)
            {
                _timePass += Time.unscaledDeltaTime;

                if (_timePass >= 1f)
                {
                    // Subtracting one second keeps the remainder, so 1.03 s becomes 0.03 s. At
                    // most one second is added per Update call, and any larger surplus waits in
                    // _timePass for later frames.
                    _timePass--;
                    CurrentUnixTime += 1000; //Time elapsed
                    Elapsed?.Invoke();
                }
            }
        }

        public void Begin(long startTime)
        {
            _frameUsed = Time.frameCount;
            CurrentUnixTime = startTime;
            _timePass = 0;
            _isPaused = false;
            // Elapsed fires right away so listeners see the new start time without waiting a
            // second.
            Elapsed?.Invoke();
        }
    }
}
