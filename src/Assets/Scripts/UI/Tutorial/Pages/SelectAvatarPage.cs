/*
 * On the profile screen, when no avatar is set and the player has 50 or fewer games, masks both
 * the select-avatar and load-avatar buttons and waits until either is clicked, once per saved
 * state. The game limit is the complement of PhotoPage's 51 to 99 range, so on the same screen at
 * most one of the two qualifies by game count. Both buttons are found and cached in Condition, and
 * Action uses them for the arrow, masks and click wait.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Assets.Scripts.UI.Views.Shared.SocialActivity;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class SelectAvatarPage : BasePage
    {
        private const string PageTextLocKey = "TUTOR_SET_AVATAR_TEXT";
        private GameObject _selectAvatarButton;
        private GameObject _loadAvatarButton;

        public SelectAvatarPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        public override bool Condition()
        {
            // условие по количеству игр
            if (PlayerDataStorage.LastStatistics.Games > 50)
            {
                return false;
            }

            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
            {
                return false;
            }

            if (!(NavigationController.Instance.CurrentView is ProfileActivity))

            {
                return false;
            }
            
            if (PlayerDataStorage.AvatarImage!=null) // если не установлен дефолтный, то загрузка и выбор не нужно
            {
                return false;
            }

            if (ClientOnlySaver.Instance.SmartHashtable.GetInt(TutorialController.TutorialPageType.SelectAvatarPage.ToString(), 0L) != 0L)
            {
                return false;
            }

            // Each button is looked up once and cached; a destroyed one compares equal to null and
            // triggers a new lookup. Both must be present and active for the page to show.
            if (_selectAvatarButton == null)
            {
                _selectAvatarButton = ScreenManagerHelper.GetSelectAvatarButton();
            }

            if (_selectAvatarButton == null || !_selectAvatarButton.activeInHierarchy)
            {
                return false;
            }

            if (_loadAvatarButton == null)
            {
                _loadAvatarButton = ScreenManagerHelper.GetLoadAvatarButton();
            }

            if (_loadAvatarButton == null || !_loadAvatarButton.activeInHierarchy)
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
            PageView.ChangeArrowVisibility(true);
            // The arrow points only at the load-avatar button, while both buttons are masked and
            // either click ends the wait.
            PageView.ChangeArrowPosition(_loadAvatarButton, TutorialView.ArrowDirection.FromTopToBottom);
            ActivateMask(_loadAvatarButton);
            ActivateMask(_selectAvatarButton);
            yield return PageView.StartAppearAnimation();
            yield return new WaitClickOneOf(new List<GameObject> {_loadAvatarButton, _selectAvatarButton}, true);
            yield return PageView.StartDisappearAnimation();
            // Masks are removed in the same pairing as they were added, after the disappear
            // animation.
            DeactivateMask(_loadAvatarButton);
            DeactivateMask(_selectAvatarButton);
            PageView.ChangeArrowVisibility(false);
            yield return callback.Invoke(this);
        }
    }
}
