/*
 * Contract for loading collection items, listing all or only available ones, finding or checking
 * them by collection id or name, and granting or refreshing availability.
 */
namespace Assets.Scripts.UI.Views.Lobby.Collections
{
    internal interface ICollectionStrategy
    {
        void LoadItems();
        ICollectionModel[] GetAllItems();
        ICollectionModel[] GetAllAvailableItems();
        void MakeItemAvailable(string itemId);
        void UpdateAllItemsAvailability();
        ICollectionModel GetItemByCollectionId(string itemId);
        ICollectionModel GetItemByName(string itemName);
        bool IsItemExistsByCollectionId(string itemId);
        bool IsItemExistsByName(string itemName);
    }
}
