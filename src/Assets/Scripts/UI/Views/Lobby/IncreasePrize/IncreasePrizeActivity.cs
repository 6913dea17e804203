/*
 * Fills the prize increase screen when it loads: the percentage bonus, the bonus limit texts, and
 * either the ad button or the taken-offer tip, depending on whether the player already increased
 * the prize. It subscribes to statistics updates in LoadData and unsubscribes in Remove. It also
 * requests fresh statistics so the remaining-limit text is refreshed when they arrive.
 */
using Assets.Multiplayer;
using Assets.Multiplayer.EventArguments;
using Assets.Scripts.Config;
using Assets.Scripts.IncreasePrize;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Scripts.UI.Views.Shared;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using TMPro;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.IncreasePrize
{
    // activity in which the player can increase his prize
    internal class IncreasePrizeActivity : BaseUIView
    {
        // text where in percents the value by wich prize is increased
        [SerializeField]
        Text _percentsText;

        [SerializeField]
        Text _tipText;

        [SerializeField]
        TextMeshProUGUI _bonusLimitMessageText;

        [SerializeField]
        TextMeshProUGUI _bonusLimitLeftText;

        [SerializeField]
        Transform _adButtonPanel;

        [SerializeField]
        Transform _offerPanel;

        [SerializeField]
        UnityEvent _onBonusActive;

        [SerializeField]
        UnityEvent _onBonusNotActive;

        // press close button
        public void OnCloseButtonClicked()
        {
            Close();
        }

        // press show ad button
        public void OnShowAdButtonClicked()
        {
            IncreasePrizeController.IncreasePrize(this, () =>
            {
                NavigationController.Instance.Hide(MapName);
            });
        }

        protected override IEnumerator LoadData()
        {
            StatisticsUpdater.StatisticsUpdated += OnStatisticsUpdated;

            SyrinoLogger.Log("IncreasePrizeActivity::LoadData " + PlayerDataStorage.IsPrizeIncreased);

            // Only the first entry of the IncreasePrize server config is read, and it only decides
            // whether the limit message is shown; the figure itself comes from the controller.
            JToken configIncreasePrize = InstanceBase<ConfigManager>.Instance.ServerConfigs["IncreasePrize"][0];

            if (configIncreasePrize["moneyWinLimit"] != null)
            {
                _bonusLimitMessageText.text = string.Format(ResourcesService.Translate("INCREASE_PRIZE_ACTIVITY_BONUS_LIMIT_MESSAGE"), BigNumberToShortString.GetCompleteFormattedString(IncreasePrizeController.MoneyWinLimit.ToString()));
            }

            // The int cast truncates: a coefficient of 0.25 shows +25%, and 0.125 shows +12%.
            _percentsText.text = "+" + (int)(IncreasePrizeController.Сoefficient * 100) + "%";

            // The ad button is offered only while the prize has not been increased; once it has,
            // the tip text changes and the offer panel hides.
            _adButtonPanel.gameObject.SetActive(!PlayerDataStorage.IsPrizeIncreased);

            if (PlayerDataStorage.IsPrizeIncreased)
            {
                _tipText.text = ResourcesService.Translate("INCREASE_PRIZE_OFFER_TAKEN_DESCRIPTION");
                _offerPanel.gameObject.SetActive(false);

                if(_onBonusActive != null)
                {
                    _onBonusActive.Invoke();
                }
            }
            else
            {
                if(_onBonusNotActive != null)
                {
                    _onBonusNotActive.Invoke();
                }
            }

            UpdateBonusLimitLeft();

            // Requested after the first fill, so the text shows the current values at once and
            // updates again when OnStatisticsUpdated fires.
            MultiplayerController.Instance.GetStatistics(PlayerDataStorage.PlayerId);

            yield break;
        }

        public override IEnumerator Remove()
        {
            // Detaching here balances the subscription made in LoadData before the base removal
            // runs.
            StatisticsUpdater.StatisticsUpdated -= OnStatisticsUpdated;

            return base.Remove();
        }

        void OnStatisticsUpdated(object sender, UpdateStatisticsEventArgs e)
        {
            UpdateBonusLimitLeft();
        }

        void UpdateBonusLimitLeft()
        {
            // Negative remaining amounts are clamped, so -500 displays as 0.
            _bonusLimitLeftText.text = string.Format(ResourcesService.Translate("INCREASE_PRIZE_ACTIVITY_BONUS_LIMIT_LEFT"), BigNumberToShortString.GetCompleteFormattedString(Math.Max(0, IncreasePrizeController.MoneyWinLeft).ToString()));
        }
    }
}
