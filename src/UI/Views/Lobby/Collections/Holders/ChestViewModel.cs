/*
 * Builds display data for one chest product: the last dot-separated segment of its product id is
 * the icon id, and the title and description are derived from that id.
 */
using Assets.Scripts.LobbyUI.Shop;
using Assets.Scripts.Services.Resources;
using UnityEngine.Purchasing;

namespace UI.Views.Lobby.Collections.Holders
{
    public struct ChestViewModel
    {
        public readonly Product Product;
        public readonly string Title;
        public readonly string Description;
        public readonly string IconId;

        public ChestViewModel(Product product)
        {
            // Zeroes every field before they are set one by one.
            this = new ChestViewModel();

            Product = product;

            string[] strs = product.definition.id.Split('.');
            // The icon id is the segment after the last dot, or the whole id when it has no dot.
            IconId = strs[strs.Length - 1];
            Title = ResourcesService.Translate("CHEST_TITLE_" + IconId);

            int parts = ChestData.GetPartsCount(IconId);
            string partName = ChestData.GetChestDescription(IconId, parts);

            // The description is the part count, a space, then the text from ChestData for that
            // count.
            Description = $"{parts} {partName}";
        }
    }
}
