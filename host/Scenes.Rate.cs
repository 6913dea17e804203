using UnityEngine.UI;

namespace Host
{
    static partial class Scenes
    {
        /// <summary>
        /// The rate dialog's template (RateGameDialog), asked for by type, with its like and dislike buttons, whose prefab
        /// calls (OnLikeButtonClicked, OnDislikeButtonClicked) the rate jobs wire on the shown copy.
        /// </summary>
        private static void RateTemplates(SceneBuilder.Root preloader)
        {
            var dialog = UIObject(preloader.Template("_viewsHolder._views", "Assets.Scripts.UI.Views.Lobby.RateGame.RateGameDialog"));
            if (dialog.GameObject == null)
                return;
            Control<Button>(dialog.GameObject, "LikeButton");
            Control<Button>(dialog.GameObject, "DislikeButton");
        }
    }
}
