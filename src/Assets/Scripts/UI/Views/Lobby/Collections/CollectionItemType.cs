/*
 * String keys for collection item kinds: hat, text and smile.
 */
namespace Assets.Scripts.UI.Views.Lobby.Collections
{
    internal static class CollectionItemType
    {
        public const string Hat = "hat";
        public const string Text = "text";
        public const string Smile = "smile";
    }
}
