/*
 * Offers chips to a player who has run low, through a shop button or through a rewarded ad. When
 * the ad is watched to the end, the view waits for authorization and then activates bankrupt
 * chips. LoadData reads the first BankruptChips server config entry to show the reward amount and
 * to choose between the free-chips panel and the banner. The view also listens to chip changes and
 * hides itself once the balance rises above the first league's bet. Removing the view stops any
 * pending authorization wait.
 */
using System.Collections;
using System.Collections.Generic;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;
using Assets.Multiplayer.Service;
using Assets.Scripts.Advertisements;
using Assets.Scripts.Config;
using Assets.Scripts.Leagues;
using Assets.Scripts.PlayerData;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Views.Lobby.Activity;
using Assets.Scripts.UI.Views.Shared;
using Extensions.Tasks;
using Newtonsoft.Json.Linq;
using Zentenex.Architecture.BaseClasses;
using UnityEngine.Advertisements;

namespace Assets.Scripts.UI.Views.Lobby.NoChips
{
    internal class NoChipsActivity : BaseUIView
    {
        [SerializeField]
        private Transform _freeChipsPanel = null;
        
        [SerializeField]
        private Transform _freeChipsBannerPanel = null;

        [SerializeField]
        private Text _bonusChipsText = null;

        /// <summary>
        /// Created in LoadData around WaitAuthorization and started from ResultCallback after a
        /// finished ad.
        /// </summary>
        private ITask _waitAuthorizationTask;

        /// <summary>
        /// Number of activations allowed by the server config, compared with the count stored in
        /// PlayerDataStorage.
        /// </summary>
        private int _activations;

        public NoChipsActivity() : base()
        {
        }

        protected override void Awake()
        {
            InstanceBase<LobbyManager>.Instance.ChipsChanged += OnChipsChanged;
            
            base.Awake();
        }

        public void OnToShopButtonClicked()
        {
            LobbyShowViewHandler.ShowShopActivity();
            // The shop is shown first, and then this view's map is hidden.
            NavigationController.Instance.Hide(MapName);
        }

        public void OnShowAdsButtonClicked()
        {
            InstanceBase<AnalyticsManager>.Instance.SendAdEvent("NoChips", AnalyticsManager.AdEvent.WatchAdBegin);
            AdsManager.Show(AdsTypes.RewardedVideo, ResultCallback);
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }

        protected override IEnumerator LoadData()
        {
            _waitAuthorizationTask = new TaskCoroutine(WaitAuthorization);
            JToken conf = InstanceBase<ConfigManager>.Instance.ServerConfigs["BankruptChips"][0];
            
            // A missing key leaves the label text or the previous count untouched; the count
            // starts at 0.
            if (conf["amount"] != null) {
                _bonusChipsText.text = conf["amount"].ToString();
            }

            if (conf["activations"] != null) {
                _activations = conf["activations"].ToInt();
            }

            // The two panels never show together: 3 allowed and 2 used shows the free-chips panel,
            // while 3 allowed and 3 used shows the banner.
            _freeChipsPanel.gameObject.SetActive(_activations > PlayerDataStorage.BunkruptChipsActivations);
            _freeChipsBannerPanel.gameObject.SetActive(_activations <= PlayerDataStorage.BunkruptChipsActivations);
            
            // Removing the handler before adding it keeps one subscription, whether or not
            // OnChipsChanged has already dropped it.
            InstanceBase<LobbyManager>.Instance.ChipsChanged -= OnChipsChanged;
            InstanceBase<LobbyManager>.Instance.ChipsChanged += OnChipsChanged;

            yield break;
        }

        public override IEnumerator Remove()
        {
            if (_waitAuthorizationTask != null) {
                _waitAuthorizationTask.Stop();
            }

            return base.Remove();
        }

        private void OnChipsChanged(long chipsCount)
        {
            // The balance must exceed the bet of league 0. With a bet of 100, a change to 100
            // keeps the view open and a change to 101 closes it.
            if (chipsCount <= InstanceBase<LeaguesManager>.Instance.LeagueModels[0].Bet) {
                return;
            }

            InstanceBase<LobbyManager>.Instance.ChipsChanged -= OnChipsChanged;
            NavigationController.Instance.Hide(MapName);
        }

        private void ResultCallback(ShowResult showResult)
        {
            // Only a finished ad is handled; every other result does nothing.
            switch (showResult) 
            {
                case ShowResult.Finished:
                    InstanceBase<AnalyticsManager>.Instance.SendAdEvent("NoChips", AnalyticsManager.AdEvent.WatchAdFinished);

                    if (gameObject != null && !Equals(null)) //если окно еще отображается, запускаем ожидание авторизации
                        _waitAuthorizationTask.Start();
                    break;
            }
        }
        
        private IEnumerator WaitAuthorization()
        {
            // Polls once per frame, so the chips are activated only after authorization succeeds.
            while (!InstanceBase<AuthManager>.Instance.IsAuthorized) {
                yield return null;
            }

            InstanceBase<LobbyManager>.Instance.ActivateBankruptChips();
        }
    }
}
