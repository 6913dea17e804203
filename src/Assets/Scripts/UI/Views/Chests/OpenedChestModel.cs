using UI.Views.Chests;

namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// An opened chest waiting to be shown: its kind and the item pieces it gave, in order.
    /// </summary>
    public class OpenedChestModel
    {
        public OpenedChestModel(string chestId, string chestAlias, ItemPart[] items)
        {
            ChestId = chestId;
            ChestAlias = chestAlias;
            Items = items ?? new ItemPart[0];
        }

        public string ChestId { get; private set; }
        public string ChestAlias { get; private set; }
        public ItemPart[] Items { get; private set; }
    }
}
