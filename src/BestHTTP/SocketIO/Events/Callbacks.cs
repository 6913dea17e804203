/*
 * Socket.IO event and acknowledgement callbacks with identical signatures: socket, packet and
 * variable arguments.
 */
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback          (Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOAckCallback       (Socket socket, Packet packet, params object[] args);
}
