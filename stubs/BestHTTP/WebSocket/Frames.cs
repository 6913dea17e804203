// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the frame and response types named by src/BestHTTP/WebSocket.
namespace BestHTTP.WebSocket.Frames
{
    /// <summary>
    /// System.Net.WebSockets builds and reads the frames, so nothing here does; these types exist for the delegate and
    /// extension signatures in src/BestHTTP/WebSocket, which nothing calls.
    /// </summary>
    public sealed class WebSocketFrame { private WebSocketFrame() { } }

    public sealed class WebSocketFrameReader { private WebSocketFrameReader() { } }
}

namespace BestHTTP.WebSocket
{
    /// <summary>The upgrade response of a WebSocket request; the handshake is System.Net.WebSockets' own.</summary>
    public sealed class WebSocketResponse : HTTPResponse { private WebSocketResponse() { } }
}
