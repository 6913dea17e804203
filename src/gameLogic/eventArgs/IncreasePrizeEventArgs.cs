using System;

namespace gameLogic.eventArgs
{
    /// <summary>
    /// Whether the prize increase is now active, and when it can next be activated (server time,
    /// ms; 0 when unknown).
    /// </summary>
    public class IncreasePrizeEventArgs : EventArgs
    {
        public IncreasePrizeEventArgs(bool isActivated, long nextActivationTime)
        {
            IsActivated = isActivated;
            NextActivationTime = nextActivationTime;
        }

        public bool IsActivated { get; private set; }
        public long NextActivationTime { get; private set; }
    }
}
