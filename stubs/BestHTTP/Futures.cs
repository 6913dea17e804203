// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the future named by src/BestHTTP/Futures.
namespace BestHTTP.Futures
{
    /// <summary>Nothing in the game makes or waits on a future: this exists for the callback signature in src/BestHTTP/Futures.</summary>
    public interface IFuture<T> { }
}
