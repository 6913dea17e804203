// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): the WebSocket class, handed on to System.Net.WebSockets.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// A WebSocket client over ClientWebSocket. Open connects in the background; every event reaches its handler on
    /// the main thread on the next frame. Sends keep their order and wait until the connection is open.
    /// </summary>
    public sealed class WebSocket
    {
        private readonly ClientWebSocket _socket = new ClientWebSocket();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly Channel<(byte[] Data, WebSocketMessageType Type)> _outgoing = Channel.CreateUnbounded<(byte[], WebSocketMessageType)>();
        private (UInt16 Code, string Message)? _closeRequest;

        public WebSocket(Uri uri) { Uri = uri; State = WebSocketStates.Unknown; }

        public Uri Uri { get; private set; }
        public WebSocketStates State { get; private set; }
        public bool IsOpen { get { return State == WebSocketStates.Open; } }

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public void Open()
        {
            if (State != WebSocketStates.Unknown) return;
            State = WebSocketStates.Connecting;
            Task.Run(RunAsync);
        }

        public void Send(string message) { _outgoing.Writer.TryWrite((Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text)); }

        public void Send(byte[] data) { _outgoing.Writer.TryWrite((data, WebSocketMessageType.Binary)); }

        public void Close() { Close(1000, "Bye!"); }

        /// <summary>Starts the closing handshake after what was sent before; OnClosed follows once it is done (at once if the socket never opened).</summary>
        public void Close(UInt16 code, string message)
        {
            if (State == WebSocketStates.Closing || State == WebSocketStates.Closed) return;
            var wasOpen = State == WebSocketStates.Open;
            State = WebSocketStates.Closing;
            _closeRequest = (code, message);
            _outgoing.Writer.TryComplete();
            if (wasOpen) return;
            _cancel.Cancel();
            Finish(code, message);
        }

        private async Task RunAsync()
        {
            try
            {
                await _socket.ConnectAsync(Uri, _cancel.Token).ConfigureAwait(false);
                HTTPUpdateDelegator.Post(() =>
                {
                    if (State != WebSocketStates.Connecting) return;
                    State = WebSocketStates.Open;
                    OnOpen?.Invoke(this);
                });
                var receiving = ReceiveLoopAsync();
                var sending = SendLoopAsync();
                // A failed send ends the connection as a failed receive does; a finished send loop (after Close) waits for the close.
                await await Task.WhenAny(receiving, sending).ConfigureAwait(false);
                await receiving.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (_cancel.IsCancellationRequested) return;
                _cancel.Cancel();
                HTTPUpdateDelegator.Post(() =>
                {
                    if (State == WebSocketStates.Closing || State == WebSocketStates.Closed) return;
                    State = WebSocketStates.Closed;
                    OnError?.Invoke(this, e);
                });
            }
        }

        private async Task SendLoopAsync()
        {
            while (await _outgoing.Reader.WaitToReadAsync(_cancel.Token).ConfigureAwait(false))
                while (_outgoing.Reader.TryRead(out var item))
                    await _socket.SendAsync(new ArraySegment<byte>(item.Data), item.Type, true, _cancel.Token).ConfigureAwait(false);
            // The queue ends when Close was called (then the closing handshake follows the last message) or the server closed.
            if (!(_closeRequest is { } close)) return;
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                    await _socket.CloseAsync((WebSocketCloseStatus)close.Code, close.Message, timeout.Token).ConfigureAwait(false);
            }
            catch (Exception) { }
            _cancel.Cancel();
            Finish(close.Code, close.Message);
        }

        private async Task ReceiveLoopAsync()
        {
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            while (true)
            {
                var result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), _cancel.Token).ConfigureAwait(false);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    // The server closed: answer its close frame, then report the code and reason it gave.
                    var code = (UInt16)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
                    var reason = result.CloseStatusDescription;
                    try { await _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false); }
                    catch (Exception) { }
                    _outgoing.Writer.TryComplete();
                    _cancel.Cancel();
                    Finish(code, reason);
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) continue;
                var data = message.ToArray();
                message.SetLength(0);
                if (result.MessageType == WebSocketMessageType.Text)
                {
                    var text = Encoding.UTF8.GetString(data);
                    HTTPUpdateDelegator.Post(() => { if (State == WebSocketStates.Open) OnMessage?.Invoke(this, text); });
                }
                else
                    HTTPUpdateDelegator.Post(() => { if (State == WebSocketStates.Open) OnBinary?.Invoke(this, data); });
            }
        }

        private void Finish(UInt16 code, string message)
        {
            HTTPUpdateDelegator.Post(() =>
            {
                if (State == WebSocketStates.Closed) return;
                State = WebSocketStates.Closed;
                OnClosed?.Invoke(this, code, message);
            });
        }
    }
}
