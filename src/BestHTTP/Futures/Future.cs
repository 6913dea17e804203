/*
 * Three future callback shapes: one takes the whole future, one only the value, one an exception.
 */
using System;

using Events = System.Collections.Concurrent.ConcurrentQueue<System.Action>;

namespace BestHTTP.Futures
{
    public delegate void FutureCallback<T>(IFuture<T> future);
    public delegate void FutureValueCallback<T>(T value);
    public delegate void FutureErrorCallback(Exception error);
}
