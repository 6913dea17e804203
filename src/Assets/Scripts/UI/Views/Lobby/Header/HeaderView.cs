/*
 * Lobby header bound through the MVVM attributes: it shows soft currency and routes header button
 * clicks to the shop, the daily bonus, the referral dialog and the settings activity. A
 * collapsible panel of extra buttons is driven by a VisibleController created in Start. Its
 * beginning-of-effect event plays a tween forward when showing and backward when hiding. The
 * handlers that open a view from that panel also collapse it.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Helpers;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Activity;
using Assets.Scripts.UI.Views.Lobby.DailyBonus;
using Assets.Scripts.UI.Views.Lobby.FriendList;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Scripts.UI.Views.Lobby.Shop;
using Assets.Scripts.UI.Views.Lobby.VKSettings;
using Assets.Scripts.UI.Views.UIPool;
using DG.Tweening;
using Zentenex.Architecture.MVVM;
using Zentenex.Architecture.MVVM.Attributes;
using TMPro;
using UI.Extensions.UIAnimateEffects.Effects;
using UI.Views.Lobby.Shop;
using UINavigator.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Views.Lobby.Header
{
    internal class HeaderView : View<ModelView>
    {
        #region Header

        [BindProperty(typeof(TextMeshProUGUI), "SoftCurrencyText", "text")]
        public string SoftCurrency
        {
            get { return GetPropertyValue(() => SoftCurrency); }
            set { OnPropertyChanged(() => SoftCurrency, value); }
        }

        [BindAction(typeof(Button), "SoftCurrencyButton", "onClick")]
        public void SoftCurrencyButtonClick()
        {
            LobbyShowViewHandler.ShowShopActivity();
        }

        [BindAction(typeof(Button), "VkLoginButton", "onClick")]
        public void VkLoginButtonClick()
        {
            var vkSettingsActivity = UINavigatorData.GetViewByType<VkSettingsActivity>() as VkSettingsActivity;
            
            NavigationController.Instance.Show(vkSettingsActivity);
            // Collapsing relies on _visibleMoreButtons having been created in Start.
            _visibleMoreButtons.Hide();
        }

        [BindAction(typeof(Button), "ReferalButton", "onClick")]
        public void ReferralButtonClick()
        {
            // invite a friend
            LobbyShowViewHandler.ShowReferralDialog();
            _visibleMoreButtons.Hide();
        }

        [BindAction(typeof(Button), "DailyBonusButton", "onClick")]
        public void OnDailyBonusButtonClicked()
        {
            var activity = (DailyBonusActivity)UINavigatorData.GetViewByType<DailyBonusActivity>();
            NavigationController.Instance.Show(activity);
        }

        [BindAction(typeof(Button), "FreeChips", "onClick")]
        public void OnFreeChipsButtonClicked()
        {
            // The local function is passed as a callback that switches the opened shop to the
            // chips tab and sets its scroll position to 1.
            LobbyShowViewHandler.ShowShopActivity(ConfigureActivity);

            void ConfigureActivity(ShopActivity activity)
            {
                activity.SetTab(ShopScrollAdapter.TabTypes.Chips);
                activity.Scroll.Normalize = 1f;
            }
        }

        [BindAction(typeof(Button), "MoreButtons", "onClick")]
        public void OnMoreButtonsClicked()
        {
            _visibleMoreButtons.Toogle();
        }

        #endregion

        [SerializeField, BindInInspector("MoreButtonsContent")] private CanvasGroup _moreButtonContent;
        [SerializeField, BindInInspector("MoreButtonsContent")] private DOTweenAnimation _moreButtonAnimator;
        private VisibleController _visibleMoreButtons;

        public override void Start()
        {
            base.Start();

            // The handler is attached before CheckVkInitStatus runs, so a status raised by that
            // check is not missed.
            LobbyManager.Execute(() =>
            {
                LobbyManager.Instance.VkInitStatusChanged += SetVkInitStatus;
                LobbyManager.Instance.CheckVkInitStatus();
            });
            
            _visibleMoreButtons = VisibleController.Create(_moreButtonContent.GetComponent<RectTransform>(), 0.4f, true, _moreButtonContent);
            // IsNextShow is read at the start of each effect to pick the tween direction, so the
            // animation follows whichever way the panel is toggling.
            _visibleMoreButtons.AddListener(BaseEffect.EventsType.OnBeginning, effect =>
            {
                if(_visibleMoreButtons.IsNextShow)
                {
                    _moreButtonAnimator.DOPlayForward();
                }
                else
                {
                    _moreButtonAnimator.DOPlayBackwards();
                }
            });
        }

        #region Friends

        private void SetVkInitStatus(object sender, VkInitEvent vkInitEvent)
        {
            
        }
        #endregion
    }
}
