using System;

using BestHTTP.Extensions;
using BestHTTP.WebSocket.Extensions;
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Called when opening handshake finished and the connection is ready for send and receive data. 
    /// </summary>
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    /// <summary>
    /// Called when a textual message arrived from the server.
    /// </summary>
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    /// <summary>
    /// Called when a binary message arrived from the server.
    /// </summary>
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    /// <summary>
    /// Called when the closing handshake done, or server connection lost or any network error we can catch.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    /// <summary>
    /// Called when any kind of error occurs, and WebSocket closes due to that.
    /// If needed try to reopen the WebSocket manually.
    /// </summary>
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    /// <summary>
    /// Called when a frame part of a fragmented message arrived from the server.
    /// </summary>
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, WebSocketFrameReader frame);

    /// <summary>
    /// Called once when an error occurs.
    /// </summary>
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
    
    /// <summary>
    /// Possible internal states of a WebSocket connection.
    /// </summary>
    public enum WebSocketStates : byte
    { 
        /// <summary>
        /// The WebSocket request sent and we are connecting to the server.
        /// </summary>
        Connecting,
        
        /// <summary>
        /// The connection to the server established and communication is possible.
        /// </summary>
        Open, 

        /// <summary>
        /// Closing handshake sent to the server and waiting the server's reply.
        /// </summary>
        Closing,

        /// <summary>
        /// Connection closed.
        /// </summary>
        Closed,

        /// <summary>
        /// Unknown, uninitialized state.
        /// </summary>
        Unknown
    }
}
