using System;

namespace Zentenex.Architecture.Interfaces
{
    /// <summary>
    /// Receives commands given as enum values; the type says which enum the command belongs to and
    /// defaults to the command's own type.
    /// </summary>
    public interface INotify
    {
        void NotifyAll();

        void Notify(Enum notifyCommand, Type type = null);
    }
}
