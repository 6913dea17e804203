/*
 * Repeating timer that calls a Haxe Function once per interval, in milliseconds as
 * System.Timers.Timer uses. Elapsed fires on a thread-pool thread, so the callback is handed to
 * Dispatcher.InvokeAsync instead of being called there. Only the last callback passed to
 * AddElapsedCallback is kept, and ticks before one is set do nothing.
 */
using System;
using System.Timers;
using haxe.lang;
using ArgumentException = System.ArgumentException;
using Dispatcher = Assets.Scripts.Dispatcher;
using IOException = System.IO.IOException;
using Stream = System.IO.Stream;
using String = System.String;

namespace logic
{
    public class Timer
    {
        private System.Timers.Timer _timer;
        private Function _callback;
        public Timer(double interval)
        {
        
            _timer = new System.Timers.Timer(interval);
            _timer.Elapsed += OnTimerElapsed;
        }

        public void AddElapsedCallback(Function callback)
        {
        	_callback = callback;
        }

        public void Start()
        {

            _timer.Start();
        }

        public void Stop()
        {

            _timer.Stop();
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (_callback != null)
            {
                Dispatcher.InvokeAsync(() =>
            	{
                	_callback.__hx_invokeDynamic(null);
            	});

            }
        }
    }
}
