/*
 * For one item level, holds how many parts complete an item and a compensation value read from
 * config.
 */
namespace Collections
{
    public struct ItemLevelInfo
    {
        public readonly int Parts;
        public readonly int Compensation;


        public ItemLevelInfo(int parts, int compensation)
        {
            Parts = parts;
            Compensation = compensation;
        }
    }
}
