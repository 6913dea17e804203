namespace Assets.Scripts.Timers
{
    /// <summary>
    /// Типы необходимых таймеров в игре 
    /// </summary>
    public enum TimerType
    {
        /// <summary>
        /// These members serve as the timerKey values in IOfferTimerSubscriber callbacks.
        /// </summary>
        Banner,

        IncreasePrizeNextOffer,

        LadderFinish
    }
}
