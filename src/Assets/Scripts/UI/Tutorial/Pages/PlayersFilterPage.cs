/*
 * In the lobby, whenever the players-count filter button is found and active, hands translated
 * text, a middle panel position, that button and a top-to-bottom arrow to the shared UpdatePage
 * helper.
 */
using System.Collections;
using Assets.Scripts.Services.Resources;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.UI.Tutorial.Pages
{
    internal class PlayersFilterPage : BasePage
    {
        private GameObject _playersCountFilter;

        public PlayersFilterPage(TutorialController.PageViewType pageViewType,
            TutorialController.TutorialPageType tutorialType, bool needToSave) : base(pageViewType, tutorialType,
            needToSave)
        {
        }

        /// <summary>
        /// Unlike most pages here, nothing checks games played or a saved shown flag; only the
        /// scene and the button's presence matter.
        /// </summary>
        public override bool Condition()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneSwitcher.Scene.Lobby)
            {
                return false;
            }

            if (_playersCountFilter == null)
            {
                // The button is looked up once and cached; a destroyed one compares equal to null
                // and is fetched again.
                _playersCountFilter = ScreenManagerHelper.GetPlayersCountFilterButton();
            }
            
            return _playersCountFilter!=null && _playersCountFilter.activeInHierarchy;
        }

        public override IEnumerator Action(System.Func<BasePage, IEnumerator> callback)
        {
            yield return UpdatePage(ResourcesService.Translate("TUTOR_PLAYERS_FILTER_TEXT"),
                TutorialView.ContentPosition.Middle,
                _playersCountFilter, TutorialView.ArrowDirection.FromTopToBottom, callback);
        }
    }
}
