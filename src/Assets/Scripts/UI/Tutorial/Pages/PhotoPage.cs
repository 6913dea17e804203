/*
 * On the profile screen, points a player with 51 to 99 games at the load-avatar button when the
 * avatar is empty or one of the default cached sprites, once per saved state. Condition caches the
 * button it finds, and Action reuses it for the arrow, the mask and the click wait, so it depends
 * on Condition having run first. Unlike the mask-click pages, this page ends only when the
 * load-avatar button itself is clicked.
 */
using System.Collections;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Profile;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UINavigator.Core;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class PhotoPage : BasePage
    {
        private const string PageTextLocKey = "TUTOR_PHOTO_TEXT";
        private const int MinGamesCount = 50;
        private GameObject _loadAvatarButton;

        public PhotoPage(TutorialController.PageViewType pageViewType, TutorialController.TutorialPageType tutorialType, bool needToSave)
            : base(pageViewType, tutorialType, needToSave)
        {
        }

        public override bool Condition()
        {
            // условие по количеству игр
            if (PlayerDataStorage.LastStatistics.Games >= 100)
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

            // Together with the check above this leaves 51 to 99 games: 50 is rejected here and
            // 100 above.
            if (PlayerDataStorage.LastStatistics.Games <= MinGamesCount)
            {
                return false;
            }

            // If the default avatars cache is not initialized this is false, so any non-null
            // avatar then blocks the page.
            bool isAvatarTakenFromFirstPart =
                DefaultAvatarsCache.IsInitialized &&
                DefaultAvatarsCache.Instance.ContainsSprite(PlayerDataStorage.AvatarImage);

            if (PlayerDataStorage.AvatarImage != null && !isAvatarTakenFromFirstPart)
            {
                return false;
            }

            // A nonzero value stored under the page type's name means the page is skipped.
            if (ClientOnlySaver.Instance.SmartHashtable.GetInt(TutorialController.TutorialPageType.PhotoPage.ToString(), 0L) != 0L)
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
            PageView.ChangeArrowPosition(_loadAvatarButton, TutorialView.ArrowDirection.FromTopToBottom);
            ActivateMask(_loadAvatarButton);
            yield return PageView.StartAppearAnimation();
            yield return new WaitClick(_loadAvatarButton, true);
            yield return PageView.StartDisappearAnimation();
            DeactivateMask(_loadAvatarButton);
            // The arrow was turned on for this page alone, so it is switched off before the
            // callback.
            PageView.ChangeArrowVisibility(false);
            yield return callback.Invoke(this);
        }
    }
}
