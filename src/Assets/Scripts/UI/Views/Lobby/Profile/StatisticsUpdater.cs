/*
 * A static relay: UpdateStatistics passes the sender and arguments on to every StatisticsUpdated
 * subscriber, or does nothing when there are none.
 */
using System;
using Assets.Multiplayer.EventArguments;

namespace Assets.Scripts.UI.Views.Lobby.Profile
{
    internal static class StatisticsUpdater
    {
        public static event EventHandler<UpdateStatisticsEventArgs> StatisticsUpdated;
        public static void UpdateStatistics(object sender, UpdateStatisticsEventArgs e)
        {
            StatisticsUpdated?.Invoke(sender, e);
        }
    }
}
