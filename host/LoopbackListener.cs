/*
 * Runs an HTTP listener on a loopback address and records one described line per request,
 * answering each with status 200 and a fixed UTF-8 body. The constructor starts the first
 * asynchronous accept. Each callback replies and then arms the next accept, so requests are taken
 * one at a time. The callback thread fills the concurrent queue while the job reads Received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Host
{
    /// <summary>
    /// A server's part for a job: a loopback listener at an address from the settings, keeping a line for each request
    /// posted to it (what the job's describe makes of it) and answering 200 with the given body.
    /// </summary>
    internal sealed class LoopbackListener : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly System.Collections.Concurrent.ConcurrentQueue<string> _queue = new System.Collections.Concurrent.ConcurrentQueue<string>();
        private readonly Func<HttpListenerContext, byte[], string> _describe;
        private readonly byte[] _answer;
        /// <summary>
        /// A copy of the lines so far, in arrival order.
        /// </summary>
        public List<string> Received => _queue.ToList();

        public LoopbackListener(string url, string what, Func<HttpListenerContext, byte[], string> describe, string answer = "")
        {
            var uri = new Uri(url);
            if (!uri.IsLoopback)
                throw new InvalidOperationException("the " + what + " address is not a loopback address: " + url);
            _describe = describe;
            _answer = System.Text.Encoding.UTF8.GetBytes(answer);
            // Only scheme, host and port are kept, so every path on that port reaches this
            // listener.
            _listener.Prefixes.Add($"{uri.Scheme}://{uri.Host}:{uri.Port}/");
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            // Once Dispose closes the listener, the pending accept ends here and the chain stops.
            try { context = _listener.EndGetContext(result); }
            catch (Exception) { return; }
            using (var body = new System.IO.MemoryStream())
            {
                context.Request.InputStream.CopyTo(body);
                _queue.Enqueue(_describe(context, body.ToArray()));
            }
            context.Response.StatusCode = 200;
            context.Response.OutputStream.Write(_answer, 0, _answer.Length);
            context.Response.Close();
            try { _listener.BeginGetContext(OnRequest, null); } catch (Exception) { }
        }

        public void Dispose() { try { _listener.Close(); } catch (Exception) { } }
    }
}
