using System.Linq;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>The account's dialogs, as view templates the navigator data gives by type (the reports manager their account rows ask is the social scene's).</summary>
        private static void AccountViews(SceneBuilder s, SceneBuilder.Root preloader)
        {
            var row = new[] { "_nameLabel", "_idLabel", "_gamesCountLabel", "_chipsCountLabel", "_avatarView._avatarImage", "_enterButton", "_stayButton", "_leagueImage" };
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.Authentication.AccountSelectionDialog"))
                .Fill("_currentAccountView", "_newAccountView", "_createNewAccountPanel")
                .Fill(row.Select(f => "_currentAccountView." + f).Concat(row.Select(f => "_newAccountView." + f)).ToArray());
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.Authentication.AccountChangeConfirmDialog")).Fill("_cancelButton", "_confirmButton", "_nicknameLabel");
            SignInButtons(s, preloader.Template("_viewsHolder._views", "Assets.Scripts.LobbyUI.Relogin.ReloginActivity").Fill("_newGameButton", "_loadingObj").Component);
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.MultipleConnect.WorksOnServerView")).Fill("_text", "_buttonText");
            UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.Authentication.AccountBindResultDialog")).Fill("_okButton", "_bindedObj", "_unbindedObj", "_providerIconsList");
            foreach (var dialog in new[] { "Assets.Scripts.LobbyUI.Authentication.AuthenticationFailedDialog", "Assets.Scripts.Authentication.AccountNotFoundDialog", "Assets.Scripts.LobbyUI.Authentication.NewGameDialog" })
                UIObject(preloader.Template("_viewsHolder._views", dialog)).Fill("_okButton");
            // The version dialog's content; its store button calls OnToStoreButtonClicked (the prefab's call, wired by the version job).
            var version = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.MinimumVersion.MinimumVersionView")).Fill("_text", "_buttonText");
            Control<UnityEngine.UI.Button>(version.GameObject, "ToStoreButton");
        }

        /// <summary>
        /// The sign-in buttons (AuthView: device, Google and VK) inside a sign-in screen; their loading mark is the screen's,
        /// which the screen hides on the provider's or the server's answer.
        /// </summary>
        private static void SignInButtons(SceneBuilder s, UnityEngine.Component screen)
        {
            var buttons = screen == null ? null : new SceneBuilder.Root(s, screen.gameObject, screen).Child("Assets.Scripts.PreloaderUI.AuthView").Fill("_deviceButton", "_googlePlayButton", "_vkButton");
            if (buttons?.Component != null)
                Set(buttons.Component, "_loadingObj", Get(screen, "_loadingObj"));
        }
    }
}
