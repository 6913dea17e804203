/*
 * Pairs a shop section title with its list of ChestData; both are set only by the constructor,
 * which stores the list reference as given.
 */
using System.Collections.Generic;
using Assets.Scripts.LobbyUI.Shop;

namespace Assets.Scripts.UI.Views.Lobby.Shop.ScrollModels
{
    public class ChestPurchaseItemsModel
    {
        public List<ChestData> Items { get; private set; }
        public readonly string Title;

        public ChestPurchaseItemsModel(string title, List<ChestData> items)
        {
            Title = title;
            Items = items;
        }
    }
}
