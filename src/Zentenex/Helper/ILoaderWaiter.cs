namespace Zentenex.Helper
{
    /// <summary>
    /// A loader the loading screen waits for before it opens the next scene.
    /// </summary>
    public interface ILoaderWaiter
    {
        bool IsDone();
    }
}
