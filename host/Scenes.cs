using System;

namespace Host
{
    /// <summary>
    /// The root objects of each scene the program loads, in the order they wake, with the scene references the code needs
    /// in order to go on (blank placeholders, see UnityEngine.Placeholders). No scene file exists: this is all a scene
    /// gives the code here.
    /// </summary>
    static partial class Scenes
    {
        /// <summary>The first scene: it holds the program's first objects, which live on across scene loads.</summary>
        public const string Boot = "Preloader";

        public static void Build(string scene, Action<string> report)
        {
            var s = new SceneBuilder(line => report(scene + ": " + line));
            switch (scene)
            {
                case Boot:
                    Preloader(s);
                    break;
                case "SharedLobbyUI":
                    Layers(s.Add("Assets.Scripts.UI.UIScenes.SharedUIScene").With("Assets.Scripts.UI.Lobby.LobbyUISystem"));
                    break;
                case "Lobby":
                    Tutorial(s, s.Add("Assets.Scripts.UI.LobbyManager"));
                    s.Add("Assets.Scripts.Leagues.LeaguesManager");
                    Chests(s);
                    Header(s);
                    ProfileLobby(s);
                    OfferSkin(s);
                    // Here, not in the boot scene: it reads the greeting request the sign-in makes (AuthManager.ShowTutorial).
                    s.Add("Assets.Scripts.UI.Tutorial.TutorialController");
                    break;
                case "GameTable":
                    TableScenes.Build(scene, s);
                    OnlineTable(s);
                    Results(s);
                    EmoteTable(s);
                    break;
                default:
                    if (!TableScenes.Build(scene, s))
                        report(scene + ": no root objects known for this scene");
                    break;
            }
            s.Activate();
        }

        /// <summary>The navigator's layers, by the names its commands ask for; they register while their scene is active.</summary>
        internal static void Layers(SceneBuilder.Root uiRoot)
        {
            foreach (var name in new[] { "Pool", "ActiveWindow", "NextActiveWindow", "Dialogs" })
                uiRoot.Child("UINavigator.Core.Helpers.Registrars.LayerRegistrar").Set("_customNameLayer", true).Set("_name", name);
        }

        private static void Preloader(SceneBuilder s)
        {
            // Kept across scene loads by the project's DontDestroy component, as the singletons keep themselves.
            s.Add("Assets.Scripts.Dispatcher").With("DontDestroy");
            s.Add("Extensions.Tasks.Manager.TaskManager");
            s.Add("Zentenex.Helper.ClientOnlySaver");
            s.Add("Assets.Scripts.Config.ConfigManager");
            s.Add("Assets.Scripts.Config.ConnectSettingsManager");
            s.Add("Assets.Scripts.Logs.RemoteLogger");
            s.Add("Assets.Scripts.Services.GameRecorder");
            s.Add("Assets.Scripts.AnalyticsManager");
            s.Add("Assets.Scripts.Services.Resources.ResourcesService");
            LocalResources(s);
            Ads(s);
            // Nothing but StartInAwake starts the resource load that the preloader waits for.
            s.Add("Zentenex.Modules.ResourcesSystem.ResourcesSystem").Set("StartInAwake", true);
            s.Add("Assets.Multiplayer.MultiplayerModel")
                .Fill("_moveCardController");
            var social = s.Add("Assets.Multiplayer.Social.SocialModel").Fill("_dataValidator");
            s.Add("Assets.Multiplayer.MultiplayerController")
                .Link("_socialModel", social)
                .Fill("serverService")
                .Prefab("serverService._tcpSocketClientBase");
            s.Add("Assets.Multiplayer.Notices.NoticeManager");
            Social(s);
            SocialServices(s);
            s.Add("Assets.Scripts.UI.AuthManager");
            s.Add("Assets.Scripts.AnalyticsManager");
            s.Add("Assets.Scripts.UI.PurchaseManager").Set("_chipsShopKey", "chips").Set("_chestShopKey", "chest").Set("_offerKey", "offer");
            s.Add("IAPHelper");
            s.Add("UINavigator.Core.NavigationController");
            s.Add("Assets.Multiplayer.ConnectionTest.ConnectionTestManager");
            s.Add("Assets.Scripts.UI.SceneSwitcher");
            s.Add("Assets.Scripts.Timers.TimersManager");
            s.Add("Services.Ladder.LadderManager").Fill("_presetsColor");
            s.Add("Assets.AI.Durak.BotFactory").Template("_botBase", "Assets.AI.Durak.SimpleAI");
            // The overlay shown while the table loads, found by its object's name.
            s.Add("Assets.Scripts.UI.OverlayWaitingView").Fill("_message", "_canvasGroup", "_animation").With("DontDestroy").GameObject.name = "ChangeLevelView";
            s.Add("Assets.GameMode.ControllerAdapter");
            s.Add("Assets.GameMode.ModelAdapter");
            var preloader = s.Add("Assets.Scripts.UI.Views.Preloader.PreloaderView");
            preloader
                .Fill("_progress._progress", "_viewsPool", "_viewsHolder",
                      "_authView._newGameButton", "_authView._playableDirector", "_authView._playableDirectorStateListener",
                      "_authView._authAppearTimelineAsset", "_authView._authDisappearTimelineAsset", "_authView._loadingObj", "_authView._states")
                .Share("_authView._playableDirectorStateListener._playableDirector", "_authView._playableDirector");
            SignInButtons(s, Field(preloader.Component, "_authView"));

            // The view templates the code asks the navigator data for by type.
            TutorialControls(preloader, LobbyControls(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Body.SelectTableActivity")));
            TableScenes.Templates(preloader);
            preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.DailyBonus.DailyBonusActivity").Fill("_dayLabel", "_daysLeftLabel", "_takeButton");
            ChestTemplates(preloader);
            preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.NextLeague.NextLeagueDialog").Fill("_ratingLabel", "_newBetLabel");
            OnlineTemplates(preloader);
            EmoteTemplates(preloader);
            UIBody(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Dialogs.ContentDialog"), "_body").Fill("_title", "_closeButton", "_background", "_mask", "_tutorMask");
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Messages.CommonMessageView")).Fill("_spinner", "_text");
            SocialTemplates(preloader);
            AccountViews(s, preloader);
            // The preloader's UI root with the navigator's layers: PreloaderNavigationMap's dialogs open in them.
            Layers(s.Add("UnityEngine.Canvas"));
            preloader.Template("_viewsHolder._views", "Assets.Scripts.LobbyUI.Authentication.AuthenticationActivity")
                .Fill("_continueButton", "_vkButton", "_closeButton", "_appearanceTimelineAsset", "_disappearanceTimelineAsset",
                      "_playableDirector", "_playableDirectorStateListener", "_loadingObj")
                .Share("_playableDirectorStateListener._playableDirector", "_playableDirector");
            Profile(s, preloader);
            Shop(preloader);
            NoChips(preloader);
            DialogTemplates(preloader);
            RateTemplates(preloader);
        }
    }
}
