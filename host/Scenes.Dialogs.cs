using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// Dialogs and dialog contents the navigator data gives: by type the contents of a ContentDialog (a chat message's
        /// send failure, a help text over a scroll) and the house ad's dialog (its close button's prefab call hands the ad's
        /// result back: CompleteAds); by name the exit dialog (ExitAppDialog), which holds its content, the ExitAppView with
        /// its exit and cancel buttons (their prefab calls are wired by the job on the shown copy).
        /// </summary>
        private static void DialogTemplates(SceneBuilder.Root preloader)
        {
            UIObject(preloader.Template("_viewsHolder._views", Chat + "MessageSendFailDialog")).Fill("_descriptionLabel", "_sendAgainButton", "_deleteButton");
            var help = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Dialogs.LongTextView")).Fill("_textMessage", "_scroll");
            if (help.Component != null)
            {
                var scroll = (ScrollRect)Get(help.Component, "_scroll");
                scroll.content = Control<RectTransform>(scroll.gameObject, "Content");
            }
            var exit = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.Body.ExitAppDialog"));
            if (exit.GameObject != null)
            {
                var content = Control<RectTransform>(exit.GameObject, "ExitAppView").gameObject;
                content.AddComponent(Game("Assets.Scripts.UI.Views.Lobby.Body.ExitAppView"));
                Control<Button>(content, "ExitButton");
                Control<Button>(content, "CancelButton");
            }
            var ad = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Dialogs.ZentenexAdsDialog")).Fill("_timer", "_timerValue", "_timerCircleValue", "_closeBtn");
            if (ad.Component != null)
                ((Component)Get(ad.Component, "_closeBtn")).gameObject.AddComponent<Button>();
        }
    }
}
