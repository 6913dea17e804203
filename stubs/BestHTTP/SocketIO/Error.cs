// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the error passed to Socket.IO "error" handlers.
namespace BestHTTP.SocketIO
{
    public sealed class Error
    {
        public Error(SocketIOErrors code, string msg) { Code = code; Message = msg; }

        public SocketIOErrors Code { get; private set; }
        public string Message { get; private set; }

        public override string ToString() { return string.Format("Code: {0} Message: \"{1}\"", Code, Message); }
    }
}
