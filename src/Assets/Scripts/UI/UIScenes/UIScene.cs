namespace Assets.Scripts.UI.UIScenes
{
    /// <summary>
    /// A shared UI scene known to SharedUISceneHelper; Instance stays null until the scene has
    /// loaded and its root has registered.
    /// </summary>
    public class UIScene
    {
        public UIScene(string id)
        {
            Id = id;
        }

        /// <summary>
        /// The scene name.
        /// </summary>
        public string Id { get; }

        public SharedUIScene Instance { get; internal set; }

        public bool IsLoading { get; internal set; }
    }
}
