using System.Collections.Generic;

namespace Zentenex.Modules.PoolManger.Containers
{
    /// <summary>
    /// Stores free instances of one kind; enumerating lists the stored ones, not those taken out.
    /// </summary>
    public interface IPoolContainer<T> : IEnumerable<T>
    {
        /// <summary>
        /// A container of the same kind and settings, with nothing stored.
        /// </summary>
        IPoolContainer<T> CloneEmpty();

        void Put(T value);

        /// <summary>
        /// Null when nothing is stored and nothing can be made.
        /// </summary>
        T Take();
    }
}
