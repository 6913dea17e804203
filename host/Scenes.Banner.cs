using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The no-chips screen the lobby opens for a table the player cannot pay (LobbyManager.ValidateChipsCount): its
        /// bankrupt top-up panel and, shown once those top-ups are used up, its free-chips banner panel holding the
        /// BannerView, whose controls are children found by the names its bindings ask for (its take button plays a
        /// rewarded ad for the free chips; the prefab calls OnTakeButtonClicked on click).
        /// </summary>
        private static void NoChips(SceneBuilder.Root preloader)
        {
            var noChips = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.NoChips.NoChipsActivity"))
                .Fill("_freeChipsPanel", "_bonusChipsText");
            if (noChips.GameObject == null)
                return;
            var panel = Control<RectTransform>(noChips.GameObject, "FreeChipsBannerPanel");
            noChips.Set("_freeChipsBannerPanel", panel);
            var banner = panel.gameObject.AddComponent(Game("Assets.Scripts.UI.Views.Lobby.Banner.BannerView"));
            Placeholders.Fill(banner, "_icon", "_tips", "_tipsBlock");
            Control<Button>(panel.gameObject, "TakeButton");
            Control<RectTransform>(panel.gameObject, "TimerPanel");
            Control<Text>(panel.gameObject, "ChipsText");
            Control<Text>(panel.gameObject, "TimerText");
        }
    }
}
