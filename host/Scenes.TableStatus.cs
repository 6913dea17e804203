using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        private const string TableSystems = "Assets.Scripts.GameTableUI.Systems.";

        /// <summary>
        /// What the table's screen (GameActivity's prefab) holds beside its views: the player's own seat kept up by
        /// PlayerAvatarSystem (its role ring and turn timer, the avatar's disconnected stub), the action hint
        /// (PlayerActionHint), the connection's signal bar (ConnectionSystem: the bar and the ping panel) and the overlay
        /// shown while the connection is lost (ConnectionStatusView). The hint and the overlay fade a canvas group in and out.
        /// </summary>
        internal static void TableStatus(SceneBuilder.Root game)
        {
            if (game.GameObject == null)
                return;
            game.Fill("_avatarView._roleIndicator._roleIndicatorElements", "_avatarView._roleIndicator._roleIndicatorRings._firstRing",
                      "_avatarView._roleIndicator._roleIndicatorRings._secondRing", "_avatarView._roleIndicator._playableDirector", "_avatarView._roleIndicator._timelines");
            game.With(TableSystems + "PlayerAvatarSystem").Set("_avatarView", Value(game.Component, "_avatarView"));

            var hint = Control<RectTransform>(game.GameObject, "PlayerActionHint").gameObject.AddComponent(Game("Assets.Scripts.UI.Messages.SystemMessages.PlayerActionHint"));
            Set(hint, "_animator", Fade(hint.gameObject));
            Set(hint, "_stateText", Control<TMPro.TextMeshProUGUI>(hint.gameObject, "StateText"));

            var lost = Control<GraphicRaycaster>(game.GameObject, "ConnectionLost").gameObject.AddComponent(Game("UI.GameTable.ConnectionStatusView"));
            Set(lost, "_animator", Fade(lost.gameObject));
            Set(lost, "_raycaster", lost.GetComponent<GraphicRaycaster>());

            var connection = game.With(TableSystems + "ConnectionSystem").Fill("_connectionComponent._lastPingText", "_connectionComponent._lastPongText",
                "_connectionComponent._lastResponseText", "_statusBarComponent._mainBackground", "_statusBarComponent._arrowImage",
                "_statusBarComponent._extendedPanel._smileImage", "_statusBarComponent._extendedPanel._statusText");
            var bar = (Component)Value(connection.Component, "_statusBarComponent");
            bar.name = "ConnectionStatusBar";
            var bars = new Image[4];
            for (int i = 0; i < bars.Length; i++)
                bars[i] = Control<Image>(bar.gameObject, "Bar" + i);
            Set(bar, "_bars", bars);
            var colors = ScriptableObject.CreateInstance<Zentenex.Helper.PrefabsManager.ColorCategory>();
            foreach (var key in new[] { "GoodBack", "GoodBars", "BadBack", "BadBars" })
                colors.Dictionary[key] = Color.white;
            Set(bar, "_colors", colors);
            Set(Value(bar, "_extendedPanel"), "_sprites", Sprites("ConnectionSmiles", "GladSmile", "SadSmile"));
            // The avatar's disconnected stub.
            Sprites("avatar_data", "disconnected_avatar");
        }



        /// <summary>A canvas group on the object, hidden, and the tween its prefab plays to show it (forward) and hide it (backward).</summary>
        internal static DOTweenAnimation Fade(GameObject target)
        {
            var group = target.AddComponent<CanvasGroup>();
            group.alpha = 0;
            var fade = target.AddComponent<DOTweenAnimation>();
            fade.animationType = DOTweenAnimation.AnimationType.Fade;
            fade.target = group;
            fade.endValueFloat = 1;
            fade.duration = 0.3f;
            fade.isValid = true;
            fade.autoPlay = false;
            fade.autoKill = false;
            return fade;
        }
    }
}
