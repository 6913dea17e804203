using System.Collections;

namespace UINavigator.Core.Helpers.Coroutine
{
    /// <summary>
    /// Runs the navigator's routines; the wrapper tells when a routine has finished.
    /// </summary>
    public interface ICoroutineExecutor
    {
        ICoroutineWrapper ExecuteCoroutine(IEnumerator routine);
    }
}
