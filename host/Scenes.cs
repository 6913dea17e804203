using System;

namespace Host
{
    /// <summary>
    /// The root objects of each scene the program loads, in the order they wake, with the scene references the code needs
    /// in order to go on (blank placeholders, see UnityEngine.Placeholders). No scene file exists: this is all a scene
    /// gives the code here.
    /// </summary>
    static class Scenes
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
                default:
                    report(scene + ": no root objects known for this scene");
                    break;
            }
            s.Activate();
        }

        private static void Preloader(SceneBuilder s)
        {
            s.Add("Assets.Scripts.Dispatcher");
            s.Add("Extensions.Tasks.Manager.TaskManager");
            s.Add("Zentenex.Helper.ClientOnlySaver");
            s.Add("Assets.Scripts.Config.ConfigManager");
            s.Add("Assets.Scripts.Config.ConnectSettingsManager");
            s.Add("Assets.Scripts.Logs.RemoteLogger");
            s.Add("Assets.Scripts.Services.Resources.ResourcesService");
            s.Add("Zentenex.Modules.ResourcesSystem.ResourcesSystem");
            s.Add("Assets.Multiplayer.MultiplayerModel");
            s.Add("Assets.Multiplayer.MultiplayerController")
                .Fill("serverService", "_socialModel")
                .Prefab("serverService._tcpSocketClientBase");
            s.Add("Assets.Multiplayer.Notices.NoticeManager");
            s.Add("Assets.Scripts.UI.AuthManager");
            s.Add("UINavigator.Core.NavigationController");
            s.Add("Assets.Multiplayer.ConnectionTest.ConnectionTestManager");
            s.Add("Assets.Scripts.UI.SceneSwitcher");
            s.Add("Services.Ladder.LadderManager");
            s.Add("Assets.AI.Durak.BotFactory");
            s.Add("Assets.GameMode.ControllerAdapter");
            s.Add("Assets.GameMode.ModelAdapter");
            s.Add("Assets.Scripts.UI.Views.Preloader.PreloaderView")
                .Fill("_progress", "_viewsPool", "_viewsHolder",
                      "_authView._newGameButton", "_authView._playableDirector", "_authView._playableDirectorStateListener",
                      "_authView._authAppearTimelineAsset", "_authView._authDisappearTimelineAsset", "_authView._loadingObj", "_authView._states");
        }
    }
}
