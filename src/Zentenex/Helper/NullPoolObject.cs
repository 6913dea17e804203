/*
 * A pool object whose isNull is true and whose gameObject and transform are null.
 */
namespace Zentenex.Helper
{
    public class NullPoolObject : IPoolObject
    {
        public UnityEngine.GameObject gameObject { get { return null; } }
        public bool isNull { get { return true; } }
        public UnityEngine.Transform transform { get { return null; } }
    }
}
