using Assets.Scripts.UI;

namespace GameTableUI.Activities.GameActivity
{
    /// <summary>
    /// Scene names the tutorial uses, mapped onto the scenes SceneSwitcher loads.
    /// </summary>
    public static class SceneType
    {
        public const SceneSwitcher.Scene MainMenu = SceneSwitcher.Scene.Lobby;
    }
}
