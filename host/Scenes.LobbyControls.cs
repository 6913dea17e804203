using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// What the lobby's root screen (SelectTableActivity) holds in its prefab: the current league's leaderboard strip
        /// (job 21) and the prize increase's "+N%" button (job 17).
        /// </summary>
        private static SceneBuilder.Root LobbyControls(SceneBuilder.Root selectTable)
        {
            if (selectTable.GameObject == null)
                return selectTable;
            LeagueStrip(selectTable.GameObject);
            PrizeButton(selectTable.GameObject);
            return selectTable;
        }

        /// <summary>
        /// The prize increase's lobby button (IncreasePrizeOfferView): the children its bindings name, the button ("Button",
        /// whose click the view binds to its Click), its percents ("PercentsText") and its glow ("IncreasePrizeGlow").
        /// </summary>
        private static void PrizeButton(GameObject screen)
        {
            var offer = new GameObject("IncreasePrizeOffer", typeof(RectTransform));
            offer.transform.SetParent(screen.transform, false);
            Control<Button>(offer, "Button");
            Control<TMPro.TextMeshProUGUI>(offer, "PercentsText");
            Control<RectTransform>(offer, "IncreasePrizeGlow");
            offer.AddComponent(Game("Assets.Scripts.UI.Views.Lobby.IncreasePrize.IncreasePrizeOfferView"));
        }

        /// <summary>
        /// The badge of pending friend requests on the social screen's requests tab button (InvitesCount, job 11): its root,
        /// hidden while there are none, and its number.
        /// </summary>
        private static void RequestsBadge(Component tabs)
        {
            var button = (Component)Get(tabs, "_notificationsButton");
            var badge = Control<RectTransform>(button.gameObject, "InvitesCount").gameObject.AddComponent(Game("Assets.Scripts.UI.Views.Shared.SocialActivity.InvitesCount"));
            var root = Control<RectTransform>(badge.gameObject, "Badge").gameObject;
            Set(badge, "_root", root);
            Set(badge, "_invitesCountLabel", Control<Text>(root, "Count"));
        }
    }
}
