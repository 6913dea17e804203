namespace Zentenex.Architecture.Interfaces
{
    /// <summary>
    /// Writes its state into the client data container and reads it back.
    /// </summary>
    public interface ISaveLoad
    {
        void Save(ISmartHashtable container);

        void Load(ISmartHashtable container);
    }
}
