/*
 * Points at the shop button on the lobby's table-selection screen once the greeting and the demo
 * game are both marked passed on TutorialController. Action masks the soft currency block for the
 * length of the shared UpdatePage run, which places the text in the middle and aims a
 * right-to-left arrow at the shop button.
 */
using System.Collections;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Body;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class ShopPage : BasePage
    {
        private GameObject _shopButton;

        public ShopPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave)
            : base(pageViewType, tutorialType, needToSave)
        {
        }

        public override bool Condition()
        {
            // если не первый экран то ничо не делать
            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby
                || !TutorialController.Instance.IsGreetingPassed
                || !TutorialController.Instance.IsDemoGamePassed
                || NavigationController.Instance.CurrentView == null
                || !(NavigationController.Instance.CurrentView is SelectTableActivity))
            {
                return false;
            }

            if (_shopButton == null)
            {
                _shopButton = ScreenManagerHelper.GetShopButton();
            }

            return _shopButton != null && _shopButton.activeInHierarchy;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            // The view is taken from the controller by PageViewType, and its arrow is turned on
            // before UpdatePage runs.
            var tutorialView = TutorialController.Instance.GetPageView(PageViewType);
            tutorialView.ChangeArrowVisibility(true);
            var softCurrencyContainer = ScreenManagerHelper.GetSoftCurrency();
            if (softCurrencyContainer != null)
            {
                ActivateMask(softCurrencyContainer);
                yield return UpdatePage(ResourcesService.Translate("TUTOR_SHOP_TEXT"),
                    TutorialView.ContentPosition.Middle, _shopButton,
                    TutorialView.ArrowDirection.FromRightToLeft, callback);
                // The mask comes off only after the UpdatePage coroutine has completed.
                DeactivateMask(softCurrencyContainer);
            }
        }
    }
}
