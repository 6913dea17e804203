/*
 * Offers a rewarded-video prize increase in the lobby and applies it. ConstructTimer reads the
 * IncreasePrize server config and builds a stopped timer; CheckLobbyTimer starts it when the offer
 * is due, and its first elapse asks the lobby to show the increase activity. IncreasePrize plays a
 * rewarded video; a finished view waits for authorization, requests the increase, sets
 * IsPrizeIncreased and runs the caller's stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Timer = System.Timers.Timer;
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using Assets.ServerTimeService;
using Assets.Scripts.Advertisements;
using Assets.Scripts.Config;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Tutorial;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Multiplayer.EventArguments;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine.Advertisements;

namespace Assets.Scripts.IncreasePrize
{
    public static class IncreasePrizeController
    {
        public static long MoneyWinLimit { get; private set; }
        /// <summary>
        /// Remaining winnings before the limit is reached; e.g. a limit of 1000 with 400 already
        /// won leaves 600. It is zero or below once the limit is reached.
        /// </summary>
        public static long MoneyWinLeft => MoneyWinLimit - PlayerDataStorage.LastStatistics.MoneyWin;
        public static double Сoefficient { get; private set; }
        /// <summary>
        /// The offer exists only while winnings remain and the activation time is not -1.
        /// </summary>
        public static bool AvailableIncreasePrize => MoneyWinLeft > 0
                                                  && PlayerDataStorage.NextPrizeIncreaseActivationTime != -1;

        private static Timer _increasePrizeTimer;
        /// <summary>
        /// Holds only one pending request; a later IncreasePrize call replaces it.
        /// </summary>
        private static KeyValuePair<object, Action>? _onIncreasePrizeCompleted;

        public static void ConstructTimer()
        {
            // Removing before adding keeps repeated ConstructTimer calls from attaching the
            // handler twice.
            StatisticsUpdater.StatisticsUpdated -= OnStatisticsUpdated;
            StatisticsUpdater.StatisticsUpdated += OnStatisticsUpdated;

            var timeoutMs = 4000;
            var incPrize = InstanceBase<ConfigManager>.Instance.ServerConfigs;
            if (!incPrize.ContainsKey("IncreasePrize"))
                return;
 
            var incPrizeConfig = incPrize["IncreasePrize"][0];
            MoneyWinLimit = incPrizeConfig["moneyWinLimit"].ToLong();
            // timeout and coefficient are optional; timeout is in milliseconds, the Timer interval
            // unit, and an absent coefficient keeps its previous value.
            if (incPrizeConfig["timeout"] != null)
            {
                timeoutMs = incPrizeConfig["timeout"].ToInt();
            }
            if (incPrizeConfig["coefficient"] != null)
            {
                Сoefficient = incPrizeConfig["coefficient"].ToDouble();
            }

            _increasePrizeTimer = new Timer(timeoutMs);
            _increasePrizeTimer.Elapsed += OnIncreasePrizeTimerElapsed;
        }

        private static void OnStatisticsUpdated(object sender, UpdateStatisticsEventArgs e)
        {
            if (!AvailableIncreasePrize)
                StopIncreaseTimer();
        }

        /// <summary>
        /// Проверка таймера увеличения приза
        /// </summary>
        public static void CheckLobbyTimer()
        {
            if (PlayerDataStorage.IsPrizeIncreased == false
                && AvailableIncreasePrize
                && InstanceBase<ServerTimeTimer>.Instance.CurrentUnixTime >
                PlayerDataStorage.NextPrizeIncreaseActivationTime && _increasePrizeTimer != null)
            {
                _increasePrizeTimer.Start();
            }else StopIncreaseTimer();
        }

        /// <summary>
        /// Stopping also unhooks and nulls the timer, so after any stop CheckLobbyTimer cannot
        /// restart it until ConstructTimer builds a new one.
        /// </summary>
        public static void StopIncreaseTimer()
        {
            if (_increasePrizeTimer == null)
                return;
            _increasePrizeTimer.Stop();
            _increasePrizeTimer.Elapsed -= OnIncreasePrizeTimerElapsed;
            _increasePrizeTimer = null;
        }

        private static void OnIncreasePrizeTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Elapsed runs on a thread pool thread and can still arrive after StopIncreaseTimer;
            // the null check drops such late events.
            if (_increasePrizeTimer == null)
                return;
           
            // The lobby call is queued through Dispatcher rather than run on the timer thread, and
            // is skipped while a tutorial shows or the lobby is not initialized.
            Dispatcher.InvokeAsync(() =>
            {
                if (!InstanceBase<TutorialController>.Instance.IsShowing && LobbyManager.IsInitialized)
                    LobbyManager.Instance.ShowIncreaseChipsActivity();
            });
           
            // Stopping right after the first elapse makes the auto-resetting timer fire once.
            StopIncreaseTimer();
        }

        public static void IncreasePrize(object sender, Action onIncreasePrizeCompleted)
        {
            _onIncreasePrizeCompleted = new KeyValuePair<object, Action>(sender, onIncreasePrizeCompleted);

            //Send ad event
            AnalyticsManager.Instance.SendAdEvent("IncreasePrize", AnalyticsManager.AdEvent.WatchAdBegin);

            AdsManager.Show(AdsTypes.RewardedVideo, ResultCallback);
        }

        //Show result callback
        private static void ResultCallback(ShowResult showResult)
        {
            // Skipped or failed views end here; the stored callback stays pending until a later
            // IncreasePrize replaces it.
            if (showResult != ShowResult.Finished)
                return;

            //Send ad event
            if (AnalyticsManager.IsInitialized)
            {
                AnalyticsManager.Instance.SendAdEvent("IncreasePrize", AnalyticsManager.AdEvent.WatchAdFinished);
            }

            var waitAdvertising = new global::Extensions.Tasks.TaskCoroutine(WaitAuthorization);
            waitAdvertising.Start();
        }

        private static IEnumerator WaitAuthorization()
        {
            while (!AuthManager.Instance.IsAuthorized)              
                yield return null;

            SyrinoLogger.Log("IncreasePrizeController::WaitAuthorization");
            MultiplayerController.Instance.IncreasePrize();
            PlayerDataStorage.IsPrizeIncreased = true;

            if (_onIncreasePrizeCompleted.HasValue)
            {
                var completed = _onIncreasePrizeCompleted.Value;
                // Equals(null) also treats a destroyed Unity object as gone, since
                // UnityEngine.Object overrides equality that way, so callbacks of destroyed
                // senders are skipped.
                if (completed.Key != null && !completed.Key.Equals(null) && completed.Value != null)
                    completed.Value();
                _onIncreasePrizeCompleted = null;
            }
        }
    }
}
