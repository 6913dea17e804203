// Stand-in for BestHTTP (HTTP, WebSocket and Socket.IO client for Unity): HTTPRequest and HTTPResponse, handed on to System.Net.Http.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BestHTTP.Forms;
using Newtonsoft.Json;

namespace BestHTTP
{
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge, Options }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    /// <summary>
    /// One HTTP request. Send hands it to HttpClient in the background; the callback runs on the main thread on the
    /// next frame with the response, or with null when the request failed (State and Exception tell why).
    /// </summary>
    public sealed class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly List<(string Field, byte[] Content, string FileName, string MimeType)> _binaries = new List<(string, byte[], string, string)>();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private System.Threading.CancellationTokenSource _abort;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) { Uri = uri; MethodType = methodType; Callback = callback; }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public HTTPFormUsage FormUsage { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null) { _binaries.Add((fieldName, content, fileName ?? fieldName, mimeType)); }

        public void SetHeader(string name, string value) { _headers[name] = value; }

        public HTTPRequest Send()
        {
            // State goes straight to Processing: the stub has no queue, so a sent request never
            // shows Queued, whereas BestHTTP queues it first.
            State = HTTPRequestStates.Processing;
            _abort = new System.Threading.CancellationTokenSource(Timeout);
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri) { Content = BuildContent() };
            foreach (var header in _headers)
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                Exception error = null;
                try
                {
                    using (var reply = await Client.SendAsync(message, _abort.Token).ConfigureAwait(false))
                        response = new HTTPResponse
                        {
                            StatusCode = (int)reply.StatusCode,
                            Message = reply.ReasonPhrase,
                            Data = await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false),
                            Headers = reply.Headers.Concat(reply.Content.Headers).ToDictionary(h => h.Key.ToLowerInvariant(), h => h.Value.ToList()),
                        };
                }
                catch (Exception e) { error = e; }
                HTTPUpdateDelegator.Post(() => Finish(response, error));
            });
            return this;
        }

        public void Abort()
        {
            if (State != HTTPRequestStates.Processing) return;
            State = HTTPRequestStates.Aborted;
            _abort.Cancel();
        }

        private void Finish(HTTPResponse response, Exception error)
        {
            if (State == HTTPRequestStates.Aborted) { Callback?.Invoke(this, null); return; }
            Response = response;
            Exception = error;
            // One token covers the whole request, so any timeout ends as TimedOut and
            // ConnectionTimedOut is never set here. BestHTTP, by contrast, reports a connect that
            // exceeds its connect timeout as ConnectionTimedOut.
            State = response != null ? HTTPRequestStates.Finished : error is TaskCanceledException ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
            Callback?.Invoke(this, response);
        }

        // Raw data wins over fields; fields go url-encoded, or multipart when there is binary data, or as one JSON object.
        private HttpContent BuildContent()
        {
            if (RawData != null) return new ByteArrayContent(RawData);
            if (_fields.Count == 0 && _binaries.Count == 0) return null;
            var usage = FormUsage;
            // Unity form usage is sent here as multipart or url-encoded, the same as Automatic,
            // whereas BestHTTP builds a Unity WWWForm for it.
            if (usage == HTTPFormUsage.Automatic || usage == HTTPFormUsage.Unity)
                usage = _binaries.Count > 0 ? HTTPFormUsage.Multipart : HTTPFormUsage.UrlEncoded;
            if (usage == HTTPFormUsage.UrlEncoded)
                return new FormUrlEncodedContent(_fields);
            if (usage == HTTPFormUsage.RawJSon)
                return new StringContent(JsonConvert.SerializeObject(_fields.ToDictionary(f => f.Key, f => f.Value)), Encoding.UTF8, "application/json");
            var multipart = new MultipartFormDataContent();
            foreach (var field in _fields) multipart.Add(new StringContent(field.Value ?? string.Empty), field.Key);
            foreach (var binary in _binaries)
            {
                var content = new ByteArrayContent(binary.Content);
                if (binary.MimeType != null) content.Headers.TryAddWithoutValidation("Content-Type", binary.MimeType);
                multipart.Add(content, binary.Field, binary.FileName);
            }
            return multipart;
        }
    }

    /// <summary>The answer to an HTTPRequest: status, reason, body and headers (names in lower case).</summary>
    public class HTTPResponse
    {
        internal HTTPResponse() { }

        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public byte[] Data { get; internal set; }
        public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
        public Dictionary<string, List<string>> Headers { get; internal set; }

        public string GetFirstHeaderValue(string name)
        {
            return Headers != null && Headers.TryGetValue(name.ToLowerInvariant(), out var values) && values.Count > 0 ? values[0] : null;
        }
    }

    /// <summary>A connection to a server, named by src/BestHTTP's recycle delegate; HttpClient keeps its own pool.</summary>
    public abstract class ConnectionBase { }
}
