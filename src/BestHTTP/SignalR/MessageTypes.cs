/*
 * SignalR message kinds: keep-alive, data and multiple, then result, failure, method call and
 * progress.
 */
namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,

        Result,
        Failure,
        MethodCall,
        Progress
    }
}
