using UnityEngine;

namespace Zentenex.Helper
{
    /// <summary>
    /// An element of the PoolHelper lists; isNull marks the placeholder that stands for no element.
    /// </summary>
    public interface IPoolObject
    {
        bool isNull { get; }

        GameObject gameObject { get; }

        Transform transform { get; }
    }
}
