using Zentenex.Modules.PoolManger.Containers;

namespace Zentenex.Modules.PoolManger
{
    /// <summary>
    /// A pool with one container per key; keys without a container get a copy of the default one.
    /// </summary>
    public interface IPool<TKey, TValue>
    {
        IPoolContainer<TValue> GetContainer(TKey type);

        IPool<TKey, TValue> SetDefaultContainer(IPoolContainer<TValue> container);

        void Put(TKey type, TValue value);

        TValue Take(TKey type);
    }
}
