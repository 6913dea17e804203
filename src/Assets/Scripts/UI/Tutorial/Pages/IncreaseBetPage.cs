/*
 * Points a player with fewer than 100 games and at least 2000 chips at the bet slider on the
 * table-selection screen, once per saved state. Condition runs a chain of cheap checks first and
 * looks up the slider handle last, caching it in _betSliderHandler. Action then masks that same
 * object, shows bottom-positioned text without an arrow and waits for a click on the tutorial
 * mask. It removes the mask before invoking the callback, and it relies on Condition having filled
 * _betSliderHandler.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Body;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class IncreaseBetPage : BasePage
    {
        private const string PageTextLocKey = "TUTOR_INCREASE_BET_TEXT";
        /// <summary>
        /// Compared with a strict less-than below, so exactly 2000 chips is enough and 1999 is not.
        /// </summary>
        private const int MinChipsCount = 2000;
        private GameObject _betSliderHandler;

        public IncreaseBetPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        public override bool Condition()
        {
            // условие по количеству игр
            if (PlayerDataStorage.LastStatistics.Games >= 100)
            {
                return false;
            }

            // условия открытия экрана(нужный экран)
            if (!NavigationController.IsInitialized || NavigationController.Instance.CurrentView == null)
            {
                return false;
            }

            if (!(NavigationController.Instance.CurrentView is SelectTableActivity))
            {
                return false;
            }

            // The page is held back while the navigator still has entries in Commands.
            if (NavigationController.Instance.Commands.Count > 0)
            {
                return false;
            }

            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
            {
                return false;
            }

            // условие по количеству фишек
            if (PlayerDataStorage.Chips < MinChipsCount)
            {
                return false;
            }

            // условие на случай предыдущего открытия туториала
            if (ClientOnlySaver.Instance.SmartHashtable.GetInt(TutorialController.TutorialPageType.IncreaseBetPage.ToString(), 0L) != 0L)
            {
                return false;
            }

            // Unity's overloaded null check is also true for a destroyed object, so a handle lost
            // with its screen is looked up again.
            if (_betSliderHandler == null)
            {
                _betSliderHandler = ScreenManagerHelper.GetSliderHandler();
            }

            if (_betSliderHandler == null || !_betSliderHandler.activeInHierarchy)
            {
                return false;
            }

            return true;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            yield return _waitEndFrame;
            // перед запуском корутины вьюха(окно) 
            // гарантированно не активно,
            // экран открылся раньше
            PageView.ChangeMainText(ResourcesService.Translate(PageTextLocKey));
            
            PageView.ChangeContentPosition(TutorialView.ContentPosition.Bottom);
            PageView.ChangeArrowVisibility(false);
            ActivateMask(_betSliderHandler);
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickTutorialMask(PageView.MaskPath);
            yield return PageView.StartDisappearAnimation();
            DeactivateMask(_betSliderHandler);
            yield return callback.Invoke(this);
        }
    }
}
