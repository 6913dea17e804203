using System.Collections;
using Extensions.Tasks.Manager;
using UINavigator.Core.Helpers.Coroutine;

namespace Assets.Scripts.Tasks.Implementations
{
    /// <summary>
    /// Runs the navigator's show and hide routines on the task manager instead of the navigator's
    /// own coroutines, so they keep running while the navigator's object is inactive.
    /// </summary>
    public class NavigationControllerTaskExecutor : ICoroutineExecutor
    {
        public ICoroutineWrapper ExecuteCoroutine(IEnumerator routine)
        {
            var wrapper = new CoroutineWrapper(routine);
            TaskManager.StartTask(wrapper.Logic(), true);
            return wrapper;
        }
    }
}
