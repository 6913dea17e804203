/*
 * Lobby badge that offers the prize increase and shows its percentage, with a glow effect when the
 * prize is already increased on the table selection screen. UpdateLayout checks the server config,
 * controller availability and the next activation time. From these it either shows the badge now
 * or hides it and waits on the IncreasePrizeNextOffer timer, whose OfferTimerStopped then shows
 * it. While the object is enabled, view changes and the manager's time update event re-run these
 * checks.
 */
using Assets.Scripts.IncreasePrize;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Timers;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.ServerTimeService;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using Zentenex.Helper;
using Assets.Scripts.Config;
using TMPro;
using UI.Views.Lobby.Body;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.IncreasePrize
{
    internal class IncreasePrizeOfferView : View<ModelView>, IOfferTimerSubscriber
    {
        [BindUnityObject("IncreasePrizeGlow")]
        [SerializeField, HideInInspector]
        GameObject _effect;

        [BindProperty(typeof(TextMeshProUGUI), "PercentsText", "text")]
        protected string PercentsText
        {
            get { return GetPropertyValue(() => PercentsText); }
            set { OnPropertyChanged(() => PercentsText, value); }
        }

        /// <summary>
        /// True only once the lobby manager exists and the table selection activity is the current,
        /// fully shown view.
        /// </summary>
        private bool IsVisible => InstanceBase<LobbyManager>.IsInitialized &&
                                  NavigationController.Instance.CurrentView is SelectTableActivity &&
                                  NavigationController.Instance.CurrentView.ViewState == UINavigator.Core.UIViewComponents.UIView.State.Shown;

        [BindAction(typeof(Button), "Button", "onClick")]
        public virtual void Click()
        {
            InstanceBase<LobbyManager>.Instance.ShowIncreaseChipsActivity();
        }

        /// <summary>
        /// Toggles only the glow object; the badge itself is shown or hidden through
        /// gameObject.SetActive.
        /// </summary>
        private void SetActive(bool active)
        {
            SyrinoLogger.Log($"IncreasePrizeOfferView::SetActive {active}");

            if (_effect != null)
            {
                _effect.SetActive(active);
            }
        }

        void OnEnable()
        {
            NavigationController.Instance.ViewChanged += OnViewChanged;
            InstanceBase<LobbyManager>.Instance.IncreasePrizeTimeUpdated += UpdateLayout;

            SetActive(PlayerDataStorage.IsPrizeIncreased && IsVisible);
        }

        void OnDisable()
        {
            NavigationController.Instance.ViewChanged -= OnViewChanged;
            InstanceBase<LobbyManager>.Instance.IncreasePrizeTimeUpdated -= UpdateLayout;
        }

        void OnViewChanged()
        {
            SetActive(PlayerDataStorage.IsPrizeIncreased && IsVisible && IncreasePrizeController.AvailableIncreasePrize);
        }

        public void OnDestroy()
        {
            if (InstanceBase<TimersManager>.IsInitialized)
            {
                InstanceBase<TimersManager>.Instance.RemoveSubscription(TimerType.IncreasePrizeNextOffer, this);
            }
        }

        public void UpdateLayout()
        {
            SetActive(PlayerDataStorage.IsPrizeIncreased && IsVisible && IncreasePrizeController.AvailableIncreasePrize);

            if (InstanceBase<ConfigManager>.Instance.ServerConfigs.ContainsKey("IncreasePrize")
                && IncreasePrizeController.AvailableIncreasePrize
                && PlayerDataStorage.NextPrizeIncreaseActivationTime != -1)
            {
                if (IncreasePrizeController.AvailableIncreasePrize && (PlayerDataStorage.NextPrizeIncreaseActivationTime == 0
                                                                       || InstanceBase<ServerTimeTimer>.Instance.CurrentUnixTime > PlayerDataStorage.NextPrizeIncreaseActivationTime))
                {
                    ShowOffer();
                }
                else
                {
                    InstanceBase<TimersManager>.Instance.AddSubscribtion(TimerType.IncreasePrizeNextOffer, this);
                    // Hiding runs OnDisable, which drops the view and time event handlers. While
                    // hidden, only the timer subscription, removed in OnDestroy, brings the badge
                    // back through OfferTimerStopped.
                    gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void ShowOffer()
        {
            // When its parents are active, activating the object runs OnEnable again, which
            // re-attaches the event handlers.
            gameObject.SetActive(true);
            SetCoefficientText();
        }

        #region IOfferTimerSubscriber

        public void OfferTimerElapsed(TimerType timerKey, string time)
        {
        }

        public void OfferTimerStopped(TimerType timerKey)
        {
            if (timerKey == TimerType.IncreasePrizeNextOffer)
            {
                ShowOffer();
            }
        }

        #endregion

        private void SetCoefficientText()
        {
            PercentsText = "+" + (int)(IncreasePrizeController.Сoefficient * 100) + "%";
        }
    }
}
