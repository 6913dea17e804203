// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the SignalR and SignalR Core types named by src/BestHTTP/SignalR*.
// The game opens no SignalR connection: these types exist for the delegate, interface and struct signatures in
// src/BestHTTP/SignalR and src/BestHTTP/SignalRCore, which nothing calls, so they carry no members.
namespace BestHTTP.SignalR
{
    public sealed class Connection { private Connection() { } }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Hubs
{
    public sealed class Hub { private Hub() { } }
}

namespace BestHTTP.SignalR.Messages
{
    public sealed class ClientMessage { private ClientMessage() { } }
    public sealed class ResultMessage { private ResultMessage() { } }
    public sealed class ProgressMessage { private ProgressMessage() { } }
    public sealed class FailureMessage { private FailureMessage() { } }
    public sealed class MethodCallMessage { private MethodCallMessage() { } }
}

namespace BestHTTP.SignalR.Transports
{
    public enum TransportStates { Initial, Connecting, Reconnecting, Starting, Started, Closing, Closed }

    public abstract class TransportBase { private TransportBase() { } }
}

namespace BestHTTP.SignalRCore
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalRCore.Messages
{
    /// <summary>Message types of the SignalR Core hub protocol, numbered as on the wire.</summary>
    public enum MessageTypes { Handshake = 0, Invocation = 1, StreamItem = 2, Completion = 3, StreamInvocation = 4, CancelInvocation = 5, Ping = 6, Close = 7 }
}
