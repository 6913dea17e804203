/*
 * Static lookups that return the scene objects the tutorial points at, or null when they cannot be
 * reached. Most getters first require the main menu scene, then require the current navigation
 * view to be a given activity type, and finally search that view's hierarchy for a child by name
 * with FindChildDeep. The result is null whenever a check fails or the search finds nothing. The
 * GameActivity getters skip the scene check, and the change-name getter skips the view type check.
 */
using UnityEngine;
using UnityEngine.UI;

using Helpers.LunarDebugHelper;
using Helpers.LunarDebugHelper.Elements;
using Zentenex.Modules.ResourcesSystem;
using Zentenex.Modules.ResourcesUI;
using UINavigator.Core;
using Assets.Scripts.UI.Views;
using Zentenex.Helper;
using Assets.Scripts.UI.Views.Lobby.Body;
using Assets.Scripts.UI.Views.Lobby.CreateGame;
using Assets.Scripts.UI.Views.Lobby.Shop;
using Assets.Scripts.UI.Views.Lobby.Profile;

using GameTableCore.Systems;
using GameTableUI.Activities.GameActivity;
using LunarConsolePlugin;

namespace Assets.Scripts.UI.Tutorial
{
    public static class ScreenManagerHelper
    {
        /// <summary>
        /// Returns the child named Handle under a SelectTableActivity.
        /// </summary>
        public static GameObject GetSliderHandler()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            // The pattern match both tests the type and binds selectTable, so a null CurrentView
            // also returns null here.
            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;
            return selectTable.gameObject.FindChildDeep("Handle");

        }

        /// <summary>
        /// Returns the EditAvatarButton child, but only while a ProfileActivity is the current
        /// view.
        /// </summary>
        public static GameObject GetLoadAvatarButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is ProfileActivity profile))
                return null;
            return profile.gameObject.FindChildDeep("EditAvatarButton");

        }
        /// <summary>
        /// Same ProfileActivity check as above, searching for SelectAvatarButton instead.
        /// </summary>
        public static GameObject GetSelectAvatarButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is ProfileActivity profile))
                return null;
            return profile.gameObject.FindChildDeep("SelectAvatarButton");

        }
        /// <summary>
        /// Returns the RatingInfoContener child of the table selection view, with the name spelled
        /// exactly as in the hierarchy.
        /// </summary>
        public static GameObject GetRatingContainer()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;

            return selectTable.gameObject.FindChildDeep("RatingInfoContener");
        }
        /// <summary>
        /// Returns the LeaguesBlock child of the table selection view.
        /// </summary>
        public static GameObject GetLeaguesContainer()
        {

            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;

            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;

            var res = selectTable.gameObject.FindChildDeep("LeaguesBlock");
            return res;
        }

        /// <summary>
        /// Returns the BodyPlayBtn child of the table selection view.
        /// </summary>
        public static GameObject GetBeginGameButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;

            return selectTable.gameObject.FindChildDeep("BodyPlayBtn");
        }

        /// <summary>
        /// Requires a BeginGameActivity rather than the table selection view, then looks for
        /// CreateGameButton.
        /// </summary>
        public static GameObject GetCreateGameButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is BeginGameActivity beginGame))
                return null;

            return beginGame.gameObject.FindChildDeep("CreateGameButton");
        }

        public static GameObject GetReadyButton()
        {
            // No scene check here: the game table is found by view type alone, so this works in
            // any scene whose current view is a GameActivity.
            if (!(NavigationController.Instance.CurrentView is GameActivity gameActivity))
                return null;

            return gameActivity.gameObject.FindChildDeep("ready_button");
        }

        /// <summary>
        /// Same GameActivity lookup as GetReadyButton, searching for ActionButton.
        /// </summary>
        public static GameObject GetActionButton()
        {
            if (!(NavigationController.Instance.CurrentView is GameActivity gameActivity))
                return null;

            return gameActivity.gameObject.FindChildDeep("ActionButton");
        }

        public static GameObject GetChangeNameButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            // Searches whatever view is current for ContentMask with no type check, so in the main
            // menu CurrentView must be non-null.
            return NavigationController.Instance.CurrentView.gameObject.FindChildDeep("ContentMask");
        }

        /// <summary>
        /// SoftCurrencyButton and SoftCurrency below are separate children of the same table
        /// selection view.
        /// </summary>
        public static GameObject GetShopButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;

            return selectTable.gameObject.FindChildDeep("SoftCurrencyButton");
        }

        public static GameObject GetSoftCurrency()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;

            return selectTable.gameObject.FindChildDeep("SoftCurrency");
        }

        /// <summary>
        /// Returns the ShopActivity's own root object rather than a child.
        /// </summary>
        public static GameObject GetShop()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is ShopActivity shop))
                return null;

            return shop.gameObject;
        }

        /// <summary>
        /// Returns the PlayersCountButton child of the table selection view.
        /// </summary>
        public static GameObject GetPlayersCountFilterButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is SelectTableActivity selectTable))
                return null;

            return selectTable.gameObject.FindChildDeep("PlayersCountButton");
        }

        /// <summary>
        /// Two-step search: PlayersCountContainer in the BeginGameActivity, then
        /// TwoPlayersContainer inside it.
        /// </summary>
        public static GameObject GetTwoPlayersFilterButton()
        {
            if (SceneSwitcher.Instance.CurrentScene != SceneType.MainMenu)
                return null;
            if (!(NavigationController.Instance.CurrentView is BeginGameActivity beginGame))
                return null;

            var container = beginGame.gameObject.FindChildDeep("PlayersCountContainer");
            // A missing outer container returns null before the second search runs.
            if (container == null)
                return null;

            return container.FindChildDeep("TwoPlayersContainer");

        }

    }
}
