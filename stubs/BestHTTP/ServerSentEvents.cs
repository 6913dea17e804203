// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the Server-Sent Events types named by src/BestHTTP/ServerSentEvents.
namespace BestHTTP.ServerSentEvents
{
    /// <summary>The game opens no event source: these exist for the delegate signatures in src/BestHTTP/ServerSentEvents, which nothing calls.</summary>
    public sealed class EventSource { private EventSource() { } }

    public sealed class Message { private Message() { } }
}
