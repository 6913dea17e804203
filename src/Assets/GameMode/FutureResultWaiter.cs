/*
 * Static helper whose generic Wait takes a Haxe function value and returns a value of type T.
 */
using logic;
using System.Threading;

namespace Assets.GameMode
{
    internal static class FutureResultWaiter
    {
        public static T Wait<T>(haxe.lang.Function future)
        {
            var resetEvent = new ManualResetEvent(false);

            T returnedValue = default(T);

            return returnedValue;
        }
    }
}
