/*
 * WebSocket extension contract: adds negotiation to the handshake request, parses the server's
 * answer, adjusts frame header flags, and encodes outgoing and decodes incoming frame data.
 */
using BestHTTP.WebSocket.Frames;
using Newtonsoft.Json.Linq;

namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension
    {
        void AddNegotiation(HTTPRequest request);
        bool ParseNegotiation(WebSocketResponse resp);

        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);

        byte[] Encode(WebSocketFrame writer);
        byte[] Decode(byte header, byte[] data);
    }
}
