/*
 * Callbacks for one TimerType: elapsed time as text, or stopped.
 */
namespace Assets.Scripts.Timers
{
    internal interface IOfferTimerSubscriber
    {
        void OfferTimerElapsed(TimerType timerKey, string time);
        void OfferTimerStopped(TimerType timerKey);
    }
}
