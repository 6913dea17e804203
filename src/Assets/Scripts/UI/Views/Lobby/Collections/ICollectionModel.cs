/*
 * Collection item with name, id, availability and a bool-returning availability refresh.
 */
namespace Assets.Scripts.UI.Views.Lobby.Collections
{
    internal interface ICollectionModel
    {
        string Name { get; }
        string CollectionItemId { get; }
        bool IsAvailable { get; }

        bool UpdateAvailability();
    }
}
