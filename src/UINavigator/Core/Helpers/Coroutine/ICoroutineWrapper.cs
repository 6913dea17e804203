namespace UINavigator.Core.Helpers.Coroutine
{
    /// <summary>
    /// A started routine; IsDone turns true once it has run to its end.
    /// </summary>
    public interface ICoroutineWrapper
    {
        bool IsDone { get; }
    }
}
