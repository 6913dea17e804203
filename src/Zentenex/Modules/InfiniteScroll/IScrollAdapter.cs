using System.Collections.Generic;
using Zentenex.Modules.PoolManger;

namespace Zentenex.Modules.InfiniteScroll
{
    /// <summary>
    /// The data side of an InfiniteScrollRect: the item count, each position's category and value,
    /// and the holders that draw them.
    /// </summary>
    public interface IScrollAdapter
    {
        int ItemCount { get; }

        /// <summary>
        /// The row category of the item at the position; holders are pooled by it.
        /// </summary>
        object ElementType(int position);

        object GetValue(int position);

        /// <summary>
        /// The template holder of the position's category, used to measure rows.
        /// </summary>
        ViewHolder GetViewHolderInfo(int position);

        ViewHolder GetOrCreateViewHolder(int position);

        void OnBindViewHolder(ViewHolder viewHolder, int position);

        IEnumerable<object> GetAllElementTypes();

        /// <summary>
        /// Lets the adapter put holders that already exist under the content into the pool.
        /// </summary>
        void TryInitPool(IPool<object, ViewHolder> poolElements);
    }
}
