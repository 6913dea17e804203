/*
 * Wraps one Statistics object from the service layer so that event handlers can receive it.
 */
using System;
using Assets.Multiplayer.Service;

namespace Assets.Multiplayer.EventArguments
{
    internal class UpdateStatisticsEventArgs : EventArgs
    {
        public UpdateStatisticsEventArgs(Statistics statistics)
        {
            Statistics = statistics;
        }

        public Statistics Statistics { get; private set; }
    }
}
