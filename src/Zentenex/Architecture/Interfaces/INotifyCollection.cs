using System;

namespace Zentenex.Architecture.Interfaces
{
    /// <summary>
    /// Receives commands about one element of a collection, given by its position.
    /// </summary>
    public interface INotifyCollection
    {
        void NotifyByElement(Enum notifyCommand, int position, Type typeEnum = null);
    }
}
