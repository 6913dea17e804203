/*
 * Names of the preloader, lobby and table navigation maps; each value equals its constant's name.
 */
namespace Assets.Scripts.UI.Views.UIPool
{
    internal static class NavigationMapName
    {
        public const string PreloaderNavigationMap = "PreloaderNavigationMap";
        public const string LobbyNavigationMap = "LobbyNavigationMap";
        public const string TableNavigationMap = "TableNavigationMap";
    }
}
