using Assets.Multiplayer.Service;
using Newtonsoft.Json.Linq;

namespace UI.Views.Chests
{
    /// <summary>
    /// One piece of a collection item found in a chest. Index is the piece's cell in the item's
    /// grid (row-major). A duplicate piece is not added to the item; Compensation chips are given
    /// for it instead.
    /// </summary>
    public class ItemPart
    {
        public ItemPart(JToken part)
        {
            CollectionId = part["collectionId"].ToFastString();
            ItemId = part["itemId"].ToFastString();
            Index = part["index"].ToInt();
            IsDublicated = part["isDublicated"].ToBool(false);
            Compensation = part["compensation"] != null ? part["compensation"].ToInt() : 0;
        }

        public string CollectionId { get; private set; }
        public string ItemId { get; private set; }
        public int Index { get; private set; }
        public bool IsDublicated { get; private set; }
        public int Compensation { get; private set; }
    }
}
