using System;

namespace gameLogic.eventArgs
{
    /// <summary>
    /// Free chips for an advert were given: when (server time, ms), the server time then (0 when
    /// unknown) and how many adverts may still be watched without waiting.
    /// </summary>
    public class ChipsActivatedEventArgs : EventArgs
    {
        public ChipsActivatedEventArgs(long lastChipsActivationTime, long serverTime, int advViewsWithoutTimeout)
        {
            LastChipsActivationTime = lastChipsActivationTime;
            ServerTime = serverTime;
            AdvViewsWithoutTimeout = advViewsWithoutTimeout;
        }

        public long LastChipsActivationTime { get; private set; }
        public long ServerTime { get; private set; }
        public int AdvViewsWithoutTimeout { get; private set; }
    }
}
