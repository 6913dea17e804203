using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The lobby's header: its controls are children found by the names its bindings ask for (View binds them in Awake);
        /// the social and collections buttons' calls (the social and collections screens) are their prefab's, wired by their jobs.
        /// </summary>
        private static void Header(SceneBuilder s)
        {
            var header = s.Add("Assets.Scripts.UI.Views.Lobby.Header.HeaderView");
            if (header.GameObject == null)
                return;
            // The panel of extra buttons, a UI object (with a RectTransform) holding its fade and its arrow's animation.
            var more = Control<CanvasGroup>(header.GameObject, "MoreButtonsContent");
            header.Set("_moreButtonContent", more).Set("_moreButtonAnimator", more.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>());
            Control<TMPro.TextMeshProUGUI>(header.GameObject, "SoftCurrencyText");
            foreach (var name in new[] { "SoftCurrencyButton", "VkLoginButton", "ReferalButton", "DailyBonusButton", "FreeChips", "MoreButtons", "SocialButton", "CollectionsButton" })
                Control<Button>(header.GameObject, name);
        }

        /// <summary>The social platforms (VK) under their manager, kept from the start: the sign-in and the header ask them.</summary>
        private static void Social(SceneBuilder s)
        {
            // A singleton: it keeps itself across scene loads.
            s.Add("Assets.Scripts.Social.SocialManager").Child("Assets.VkApiForMobile.Scripts.VkSocialPlatform");
        }

        /// <summary>The field refers to a UI child (a RectTransform) that holds the view's content, as a dialog's body does.</summary>
        private static SceneBuilder.Root UIBody(SceneBuilder.Root view, string field)
        {
            if (view.GameObject == null)
                return view;
            var body = new GameObject(field.TrimStart('_'), typeof(RectTransform));
            body.transform.SetParent(view.GameObject.transform, false);
            return view.Set(field, body.transform);
        }

        /// <summary>A UI prefab: its transform is a RectTransform, as every UI object's is.</summary>
        private static SceneBuilder.Root UIObject(SceneBuilder.Root view)
        {
            view.GameObject?.AddComponent<RectTransform>();
            return view;
        }

        private static T Control<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }
    }
}
