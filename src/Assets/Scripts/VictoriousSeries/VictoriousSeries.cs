/*
 * Tracks a player's current run of consecutive first-place finishes and the longest run reached,
 * and uses that record to decide whether to show the rate-game dialog. UpdateVictoriousSeries
 * reads both counters, then resets or extends the current run from the player's finishing
 * position. It raises the maximum when the new run exceeds it. Reads and writes go through
 * optional delegates that fall back to the client-only saved hashtable.
 * CheckFromRateVictoriousSeries is static and always reads the saved maximum directly.
 */
using System;
using System.Collections.Generic;
using model;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;

namespace Assets.Scripts.VictoriousSeries
{
    public class VictoriousSeries
    {
        private const string VICTORIOUS_SERIES = "victoriousSeriesCount";
        private const string VICTORIOUS_SERIES_MAX = "victoriousSeriesCountMax";

        /// <summary>
        /// Only the first entry whose Id matches playerId is used; if none matches, neither counter
        /// changes. Both counters read as 0 when nothing is stored.
        /// </summary>
        public void UpdateVictoriousSeries(string playerId, List<FinishedPlayerInfo> playerInfos,
                Func<long, long> storageGet = null, Func<long, long> storageGetMax = null, Action<long> storageSet =
                        null, Action<long> storageSetMax = null)
        {
            // Each delegate left null falls back to the persisted hashtable accessor, so callers
            // such as tests can substitute their own storage.
            storageGet = storageGet ?? _StorageGet;
            storageGetMax = storageGetMax ?? _StorageGetMax;
            storageSet = storageSet ?? _StorageSet;
            storageSetMax = storageSetMax ?? StorageMaxSet;

            for (var i = 0; i < playerInfos.Count; i++)
            {
                if (playerInfos[i].Id == playerId)
                {
                    var vs = storageGet(0);
                    var maxVs = storageGetMax(0);

                    if (playerInfos[i].Position != 1)
                    {
                        storageSet(0);
                    }
                    else
                    {
                        // A win extends the run; for example a stored run of 2 and a max of 2
                        // writes 3, and since 3 exceeds 2 the max also becomes 3.
                        storageSet(++vs);

                        if (vs > maxVs)
                        {
                            storageSetMax(vs);
                        }
                    }

                    break;
                }
            }
        }

        public static void CheckFromRateVictoriousSeries()
        {
            // A stored RateDialogShow value of 1 skips the dialog entirely.
            if (ClientOnlySaver.Instance.SmartHashtable.GetInt("RateDialogShow", 0) ==1 ) return;
            var maxVictoriousSeries = _StorageGetMax(0);

            // The dialog is offered only once the best run has reached at least three wins.
            if (maxVictoriousSeries < 3)
                return;

            CompleateRateSeries();
        }

        private static void CompleateRateSeries()
        {
            var rateDialog = Scripts.UI.Views.UIPool.UINavigatorData.GetViewByType<Scripts.UI.Views.Lobby.RateGame.RateGameDialog>();
            NavigationController.Instance.Show(rateDialog, null, false);
        }

        private static long _StorageGet(long defValue)
        {
            return ClientOnlySaver.Instance.SmartHashtable.GetInt(VICTORIOUS_SERIES, defValue);
        }

        private static long _StorageGetMax(long defValue)
        {
            return ClientOnlySaver.Instance.SmartHashtable.GetInt(VICTORIOUS_SERIES_MAX, defValue);
        }

        private static void _StorageSet(long value)
        {
            ClientOnlySaver.Instance.SmartHashtable.SetInt(VICTORIOUS_SERIES, value);
            ClientOnlySaver.Instance.Save();
        }

        private static void StorageMaxSet(long value)
        {
            ClientOnlySaver.Instance.SmartHashtable.SetInt(VICTORIOUS_SERIES_MAX, value);
        }
    }
}
