// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest, WWW and WWWForm, handed on to System.Net.Http; results arrive on the engine's thread in a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        readonly string m_Name, m_ContentType; readonly byte[] m_Data;
        public MultipartFormDataSection(string name, byte[] data, string contentType) { if (data == null || data.Length < 1) throw new ArgumentException("data"); m_Name = name; m_Data = data; m_ContentType = contentType; }
        public MultipartFormDataSection(string name, byte[] data) : this(name, data, null) { }
        public MultipartFormDataSection(byte[] data) : this(null, data) { }
        public MultipartFormDataSection(string name, string data, Encoding encoding, string contentType) : this(name, (encoding ?? Encoding.UTF8).GetBytes(data), contentType ?? "text/plain; charset=" + (encoding ?? Encoding.UTF8).WebName) { }
        public MultipartFormDataSection(string name, string data, string contentType) : this(name, data, Encoding.UTF8, contentType) { }
        public MultipartFormDataSection(string name, string data) : this(name, data, "text/plain") { }
        public MultipartFormDataSection(string data) : this(null, data) { }
        public string sectionName { get { return m_Name; } }
        public byte[] sectionData { get { return m_Data; } }
        public string fileName { get { return null; } }
        public string contentType { get { return m_ContentType; } }
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        readonly string m_Name, m_FileName, m_ContentType; readonly byte[] m_Data;
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            if (data == null || data.Length < 1) throw new ArgumentException("Cannot create a multipart form file section without body data");
            m_Name = name; m_Data = data; m_FileName = string.IsNullOrEmpty(fileName) ? "file.dat" : fileName; m_ContentType = contentType ?? "application/octet-stream";
        }
        public MultipartFormFileSection(byte[] data) : this(null, data, null, null) { }
        public MultipartFormFileSection(string fileName, byte[] data) : this(null, data, fileName, null) { }
        public MultipartFormFileSection(string name, string data, Encoding dataEncoding, string fileName) : this(name, (dataEncoding ?? Encoding.UTF8).GetBytes(data), fileName, "text/plain; charset=" + (dataEncoding ?? Encoding.UTF8).WebName) { }
        public MultipartFormFileSection(string data, Encoding dataEncoding, string fileName) : this(null, data, dataEncoding, fileName) { }
        public MultipartFormFileSection(string data, string fileName) : this(data, null, fileName) { }
        public string sectionName { get { return m_Name; } }
        public byte[] sectionData { get { return m_Data; } }
        public string fileName { get { return m_FileName; } }
        public string contentType { get { return m_ContentType; } }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        public string error { get; internal set; }
        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText() { var d = GetData(); return d == null ? "" : Encoding.UTF8.GetString(d); }
        internal virtual void Complete(byte[] body) { m_Data = body; m_Done = true; }
        public virtual void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler?.text; }
    }
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;
        public DownloadHandlerFile(string path) { m_Path = path; }
        public DownloadHandlerFile(string path, bool append) { m_Path = path; removeFileOnAbort = !append; }
        public bool removeFileOnAbort { get; set; }
        /// <summary>
        /// The whole body is written to the file only when the request completes, and
        /// removeFileOnAbort is only stored; Unity's DownloadHandlerFile writes the received data
        /// to disk as it arrives.
        /// </summary>
        internal override void Complete(byte[] body) { base.Complete(body); if (body != null) { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_Path))); File.WriteAllBytes(m_Path, body); } }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
    }
    /// <summary>Gives the downloaded picture as a Texture2D of its size; no image decoder is here, so its pixels are blank.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        readonly bool m_Readable = true;
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { m_Readable = readable; }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && m_Data != null) { var t = new Texture2D(2, 2); if (t.LoadImage(m_Data)) m_Texture = t; }
                return m_Texture;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>
        /// url, crc and version are ignored in this stub; in Unity a nonzero crc is checked against
        /// the downloaded bundle and a version makes the bundle go through the cache.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public AssetBundle assetBundle { get { return m_Data == null ? null : AssetBundle.LoadFromMemory(m_Data); } }
        public static AssetBundle GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle; }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } }
    public sealed class UploadHandlerFile : UploadHandler { public UploadHandlerFile(string filePath) { m_Data = File.ReadAllBytes(filePath); } }

    public class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) { return false; }
        /// <summary>
        /// SendWebRequest does not pass the certificate handler on to the HTTP client, so a handler
        /// set on a request has no effect here; in Unity the handler decides whether a server
        /// certificate is accepted.
        /// </summary>
        internal bool Validate(byte[] d) { return ValidateCertificate(d); }
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>An HTTP request sent through System.Net.Http; its results are applied on the engine's thread in the frame after the answer comes.</summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        Dictionary<string, string> m_ResponseHeaders;
        CancellationTokenSource m_Cancel;
        UnityWebRequestAsyncOperation m_Op;
        bool m_Sent, m_Disposed;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(Uri uri) : this(uri.AbsoluteUri) { }
        public UnityWebRequest(string url, string method) : this(url) { this.method = method; }
        public UnityWebRequest(Uri uri, string method) : this(uri.AbsoluteUri, method) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method) { this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }
        public UnityWebRequest(Uri uri, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(uri.AbsoluteUri, method, downloadHandler, uploadHandler) { }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
        public string method { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// redirectLimit is stored but not given to the HTTP client, which follows redirects with
        /// its own default limit; in Unity the limit is honoured and 0 turns redirects off.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        /// <summary>
        /// chunkedTransfer and useHttpContinue are only stored and are not applied to the built
        /// request; in Unity they turn on chunked transfer encoding and the Expect: 100-continue
        /// header.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public CertificateHandler certificateHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone { get { return result != Result.InProgress; } }
        public bool isNetworkError { get { return result == Result.ConnectionError || result == Result.DataProcessingError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public bool isModifiable { get { return !m_Sent; } }
        /// <summary>
        /// Progress here is -1 before sending, a fixed 0.5 while the request is in flight and 1
        /// when done; Unity reports the fraction of data actually received.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : m_Sent ? 0.5f : -1f; } }
        public float uploadProgress { get { return isDone || uploadHandler == null ? (m_Sent ? 1f : -1f) : 0.5f; } }
        public ulong downloadedBytes { get; private set; }
        public ulong uploadedBytes { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.AbsoluteUri); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData) { contentType = "application/octet-stream" }); }
        public static UnityWebRequest Put(string uri, string bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? "")) { contentType = "application/octet-stream" }); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(postData)) r.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(EscapeForm(postData))) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType });
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null) { var d = formData.data; if (d.Length > 0) r.uploadHandler = new UploadHandlerRaw(d) { contentType = formData.headers["Content-Type"] }; foreach (var h in formData.headers) if (h.Key != "Content-Type") r.SetRequestHeader(h.Key, h.Value); }
            return r;
        }
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) { return Post(uri, multipartFormSections, GenerateBoundary()); }
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            var data = SerializeFormSections(multipartFormSections, boundary);
            r.uploadHandler = new UploadHandlerRaw(data) { contentType = "multipart/form-data; boundary=" + Encoding.UTF8.GetString(boundary) };
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            var d = SerializeSimpleForm(formFields);
            if (d.Length > 0) r.uploadHandler = new UploadHandlerRaw(d) { contentType = "application/x-www-form-urlencoded" };
            return r;
        }
        static string EscapeForm(string s) { return EscapeURL(s); }

        public static byte[] GenerateBoundary()
        {
            var rnd = new System.Random();
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            return Encoding.ASCII.GetBytes(new string(Enumerable.Range(0, 40).Select(_ => chars[rnd.Next(chars.Length)]).ToArray()));
        }
        public static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            var ms = new MemoryStream();
            string b = Encoding.ASCII.GetString(boundary);
            void W(string s) { var x = Encoding.UTF8.GetBytes(s); ms.Write(x, 0, x.Length); }
            foreach (var s in multipartFormSections ?? new List<IMultipartFormSection>())
            {
                W("\r\n--" + b + "\r\n");
                string disp = "Content-Disposition: form-data";
                if (!string.IsNullOrEmpty(s.sectionName)) disp += "; name=\"" + s.sectionName + "\"";
                if (!string.IsNullOrEmpty(s.fileName)) disp += "; filename=\"" + s.fileName + "\"";
                W(disp + "\r\n");
                if (!string.IsNullOrEmpty(s.contentType)) W("Content-Type: " + s.contentType + "\r\n");
                W("\r\n");
                ms.Write(s.sectionData, 0, s.sectionData.Length);
            }
            W("\r\n--" + b + "--");
            return ms.ToArray();
        }
        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            return Encoding.UTF8.GetBytes(string.Join("&", (formFields ?? new Dictionary<string, string>()).Select(kv => EscapeURL(kv.Key) + "=" + EscapeURL(kv.Value))));
        }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The encoding argument is ignored and UTF-8 is always used through Uri.EscapeDataString;
        /// Unity escapes with the encoding it is given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }
        /// <summary>
        /// No cookies are stored in this stub (the shared client has UseCookies off), so there is
        /// nothing to clear; Unity keeps received cookies and sends them with later requests.
        /// </summary>
        public static void ClearCookieCache() { }
        public static void ClearCookieCache(Uri uri) { }

        public void SetRequestHeader(string name, string value)
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            m_Headers[name] = value;
        }
        public string GetRequestHeader(string name) { return m_Headers.TryGetValue(name, out var v) ? v : null; }
        public string GetResponseHeader(string name) { if (m_ResponseHeaders == null) return null; foreach (var kv in m_ResponseHeaders) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value; return null; }
        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders == null ? null : new Dictionary<string, string>(m_ResponseHeaders); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            m_Sent = true;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            HttpRequestMessage msg;
            try { msg = BuildMessage(); }
            catch (Exception e) { Complete(Result.ConnectionError, 0, null, null, e is UriFormatException || e is InvalidOperationException || e is NotSupportedException ? "Cannot resolve destination host" : e.Message); return m_Op; }
            Run(msg, m_Cancel.Token);
            return m_Op;
        }
        [Obsolete] public AsyncOperation Send() { return SendWebRequest(); }

        HttpRequestMessage BuildMessage()
        {
            var u = new Uri(url);
            if (u.IsFile)
            {
                // file:// addresses are read from disk, as Unity does.
                return new HttpRequestMessage(new HttpMethod(method), u);
            }
            var msg = new HttpRequestMessage(new HttpMethod(method), u);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data);
                var ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType;
                if (!string.IsNullOrEmpty(ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
            }
            foreach (var h in m_Headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { if (msg.Content != null) { msg.Content.Headers.Remove("Content-Type"); msg.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value); } continue; }
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null) msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return msg;
        }

        async void Run(HttpRequestMessage msg, CancellationToken token)
        {
            await Task.Yield();
            try
            {
                if (msg.RequestUri.IsFile)
                {
                    var path = msg.RequestUri.LocalPath;
                    byte[] body = null; string err = null;
                    try { body = await File.ReadAllBytesAsync(path, token).ConfigureAwait(false); } catch (Exception e) { err = e is FileNotFoundException || e is DirectoryNotFoundException ? "Cannot connect to destination host" : e.Message; }
                    Engine.PostToMain(() => Complete(err == null ? Result.Success : Result.ConnectionError, err == null ? 200 : 0, body, new Dictionary<string, string>(), err));
                    return;
                }
                using (var resp = await s_Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
                {
                    var body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    var headers = new Dictionary<string, string>();
                    foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    int code = (int)resp.StatusCode;
                    string err = code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null;
                    Engine.PostToMain(() => Complete(code >= 400 ? Result.ProtocolError : Result.Success, code, body, headers, err));
                }
            }
            catch (OperationCanceledException) { Engine.PostToMain(() => Complete(Result.ConnectionError, 0, null, null, m_Aborted ? "Request aborted" : "Request timeout")); }
            catch (HttpRequestException e) { Engine.PostToMain(() => Complete(Result.ConnectionError, 0, null, null, e.InnerException is System.Net.Sockets.SocketException se && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound ? "Cannot resolve destination host" : "Cannot connect to destination host")); }
            catch (Exception e) { Engine.PostToMain(() => Complete(Result.ConnectionError, 0, null, null, e.Message)); }
            finally { msg.Dispose(); }
        }
        bool m_Aborted;

        void Complete(Result r, long code, byte[] body, Dictionary<string, string> headers, string err)
        {
            if (isDone) return;
            responseCode = code; m_ResponseHeaders = headers; error = err;
            if (body != null) { downloadedBytes = (ulong)body.Length; try { downloadHandler?.Complete(body); } catch (Exception e) { r = Result.DataProcessingError; error = e.Message; } }
            else downloadHandler?.Complete(null);
            if (uploadHandler?.data != null) uploadedBytes = (ulong)uploadHandler.data.Length;
            result = r;
            m_Op?.Finish();
        }

        public void Abort() { if (isDone) return; m_Aborted = true; m_Cancel?.Cancel(); if (!m_Sent) Complete(Result.ConnectionError, 0, null, null, "Request aborted"); }
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!isDone) { m_Aborted = true; m_Cancel?.Cancel(); }
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return GetTexture(uri, false); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null); }
        public static UnityWebRequest GetTexture(Uri uri) { return GetTexture(uri.AbsoluteUri); }
    }
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u); }
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null); }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<IMultipartFormSection> m_Sections = new List<IMultipartFormSection>();
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly byte[] m_Boundary = UnityWebRequest.GenerateBoundary();
        bool m_Multipart;
        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); m_Sections.Add(new MultipartFormDataSection(fieldName, string.IsNullOrEmpty(value) ? " " : value, e, "text/plain; charset=\"" + e.WebName + "\"")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { m_Multipart = true; m_Sections.Add(new MultipartFormFileSection(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream")); }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { ["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(m_Boundary) + "\"" : "application/x-www-form-urlencoded" }; }
        }
        public byte[] data
        {
            get
            {
                if (m_Multipart) return UnityWebRequest.SerializeFormSections(m_Sections, m_Boundary);
                return Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(kv => UnityWebRequest.EscapeURL(kv.Key) + "=" + UnityWebRequest.EscapeURL(kv.Value))));
            }
        }
    }

    /// <summary>The old web request: starts at once, finishes in a frame after the answer; a coroutine can yield it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        readonly string m_CacheFile;
        Texture2D m_Texture;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            m_Request.SendWebRequest();
        }
        WWW(string url, string cacheFile, bool fromCache)
        {
            this.url = url; m_CacheFile = cacheFile;
            m_Request = fromCache ? new UnityWebRequest(new Uri(cacheFile).AbsoluteUri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null) : new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
            var op = m_Request.SendWebRequest();
            if (!fromCache) op.completed += _ => { if (string.IsNullOrEmpty(m_Request.error) && m_Request.downloadHandler.data != null) { Directory.CreateDirectory(Path.GetDirectoryName(cacheFile)); File.WriteAllBytes(cacheFile, m_Request.downloadHandler.data); } };
        }
        /// <summary>Downloads once per url and version; later calls read the copy kept under Application.temporaryCachePath.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        /// <summary>
        /// crc is ignored in this stub; Unity checks a nonzero crc against the downloaded data.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            var file = Caching.FileFor(url, version);
            return new WWW(url, file, File.Exists(file));
        }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return LoadFromCacheOrDownload(url, hash.GetHashCode()); }

        public string url { get; private set; }
        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public bool isDone { get { return m_Request.isDone; } }
        public float progress { get { return m_Request.downloadProgress < 0 ? 0 : m_Request.downloadProgress; } }
        public float uploadProgress { get { return m_Request.uploadProgress < 0 ? 0 : m_Request.uploadProgress; } }
        public int bytesDownloaded { get { return (int)m_Request.downloadedBytes; } }
        public string error { get { return m_Request.error; } }
        public byte[] bytes { get { return isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return isDone ? m_Request.downloadHandler.text : ""; } }
        public Dictionary<string, string> responseHeaders { get { return m_Request.GetResponseHeaders() ?? new Dictionary<string, string>(); } }
        public Texture2D texture { get { if (m_Texture == null) { m_Texture = new Texture2D(2, 2); if (isDone && bytes.Length > 0) m_Texture.LoadImage(bytes); } return m_Texture; } }
        public Texture2D textureNonReadable { get { return texture; } }
        /// <summary>No asset bundle can be read here: null.</summary>
        public AssetBundle assetBundle { get { return isDone && bytes.Length > 0 ? AssetBundle.LoadFromMemory(bytes) : null; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (isDone) tex.LoadImage(bytes); }
        public ThreadPriority threadPriority { get; set; }
        public void Dispose() { m_Request.Dispose(); }
        public static string EscapeURL(string s) { return UnityWebRequest.EscapeURL(s); }
        public static string EscapeURL(string s, Encoding e) { return UnityWebRequest.EscapeURL(s, e); }
        public static string UnEscapeURL(string s) { return UnityWebRequest.UnEscapeURL(s); }
        public static string UnEscapeURL(string s, Encoding e) { return UnityWebRequest.UnEscapeURL(s, e); }
    }

    public struct Hash128
    {
        readonly ulong m_A, m_B;
        public Hash128(uint a, uint b, uint c, uint d) { m_A = ((ulong)a << 32) | b; m_B = ((ulong)c << 32) | d; }
        public bool isValid { get { return m_A != 0 || m_B != 0; } }
        public static Hash128 Parse(string hashString) { var s = (hashString ?? "").PadLeft(32, '0'); return new Hash128(Convert.ToUInt32(s.Substring(0, 8), 16), Convert.ToUInt32(s.Substring(8, 8), 16), Convert.ToUInt32(s.Substring(16, 8), 16), Convert.ToUInt32(s.Substring(24, 8), 16)); }
        /// <summary>
        /// Hashes with MD5, so the values differ from those of Unity's Hash128.Compute, which uses
        /// SpookyHash.
        /// </summary>
        public static Hash128 Compute(string data) { using (var md5 = System.Security.Cryptography.MD5.Create()) { var h = md5.ComputeHash(Encoding.UTF8.GetBytes(data ?? "")); return new Hash128(BitConverter.ToUInt32(h, 0), BitConverter.ToUInt32(h, 4), BitConverter.ToUInt32(h, 8), BitConverter.ToUInt32(h, 12)); } }
        public override string ToString() { return m_A.ToString("x16") + m_B.ToString("x16"); }
        public override int GetHashCode() { return m_A.GetHashCode() ^ m_B.GetHashCode(); }
        public override bool Equals(object o) { return o is Hash128 h && h.m_A == m_A && h.m_B == m_B; }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    /// <summary>The download cache of LoadFromCacheOrDownload, kept as files under Application.temporaryCachePath.</summary>
    public static class Caching
    {
        internal static string FileFor(string url, int version) { return Path.Combine(Application.temporaryCachePath, "WWWCache", Hash128.Compute(url).ToString() + "_" + version); }
        public static bool ready { get { return true; } }
        public static bool compressionEnabled { get; set; } = true;
        public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }
        public static bool IsVersionCached(string url, Hash128 hash) { return IsVersionCached(url, hash.GetHashCode()); }
        public static bool ClearCache() { var d = Path.Combine(Application.temporaryCachePath, "WWWCache"); if (Directory.Exists(d)) Directory.Delete(d, true); return true; }
        public static bool CleanCache() { return ClearCache(); }
        public static long spaceOccupied { get { var d = Path.Combine(Application.temporaryCachePath, "WWWCache"); return Directory.Exists(d) ? new DirectoryInfo(d).GetFiles().Sum(f => f.Length) : 0; } }
        public static long maximumAvailableStorageSpace { get; set; } = long.MaxValue;
    }
}
