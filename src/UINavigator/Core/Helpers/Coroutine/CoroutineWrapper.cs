/*
 * Lets callers poll whether a coroutine has finished: Logic yields the wrapped enumerator as a
 * nested coroutine, then raises IsDone.
 */
using System.Collections;

namespace UINavigator.Core.Helpers.Coroutine
{
    public class CoroutineWrapper : ICoroutineWrapper
    {
        private readonly IEnumerator _enumerator;

        public CoroutineWrapper(IEnumerator enumerator)
        {
            IsDone = false;
            _enumerator = enumerator;
        }

        public bool IsDone { get; private set; }

        public IEnumerator Logic()
        {
            yield return _enumerator;
            // Reached only after a runner has driven the wrapped enumerator to its end.
            IsDone = true;
        }
    }
}
