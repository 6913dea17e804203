/*
 * Lobby UI system whose base activity is SelectTableActivity. Activation attaches the lobby
 * navigation map from config and shows the activity. In the show callback it stores the activity,
 * hides the "ChangeLevelView" waiting overlay if one exists, notifies LobbyManager and sets
 * WasActivated. Deactivation runs the base step and then disables every view under the shared
 * lobby UI root, if that root exists.
 */
using Assets.Scripts.Config;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.UIScenes;
using Assets.Scripts.UI.Views.Lobby.Body;
using UINavigator.Core;
using UINavigator.Core.UIViewComponents;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

namespace Assets.Scripts.UI.Lobby
{
    public class LobbyUISystem: BaseUISystem<SelectTableActivity>
    {
        /// <summary>
        /// This is static and is only ever set to true here, so it stays true for the rest of the
        /// run once the first lobby show callback has finished.
        /// </summary>
        public static bool WasActivated { get; private set; }

        protected override string UIMap => InstanceBase<ConfigManager>.Instance.NavigationMaps["LobbyNavigationMap"];

        protected override void ActivateUI()
        {
            var activity = Views.UIPool.UINavigatorData.GetViewByType<SelectTableActivity>();
            NavigationController.Instance.AttachNavigationMap(UIMap);
            NavigationController.Instance.Show(activity, (view) =>
            {
                BaseActivity = (SelectTableActivity) view;
                var waitingView = OverlayWaitingView.Get("ChangeLevelView");
                if (waitingView != null)
                {
                    waitingView.Hide(ResourcesService.Translate("MESSAGE_OPEN_LOBBY_TEXT"));
                }
                InstanceBase<LobbyManager>.Instance.OnTableActivityLoaded();
                WasActivated = true;
            });
        }

        protected override void DeactivateUI()
        {
            base.DeactivateUI();
            var lobby = SharedUISceneHelper.Get("SharedLobbyUI");
            if (lobby.Instance.UiRoot != null)
            {
                DisableAllViewInHierarchy(lobby.Instance.UiRoot);
            }
        }
    }
}
