// Stand-in for UniWebView (web view plugin): a headless page loader with no screen, which turns "uniwebview://" navigations into messages.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Load fetches url over HTTP with the header fields and user agent set, following redirects.
/// A redirect to the "uniwebview" scheme is raised as OnReceivedMessage; otherwise OnLoadComplete
/// reports whether the page was reached. Results are raised on the main thread from Update.
/// Nothing is drawn and no script runs.
/// </summary>
public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event ReceivedMessageDelegate OnReceivedMessage;

    private const string MessageScheme = "uniwebview";
    private const int MaxRedirects = 20;
    private static string _userAgent;
    private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
    private Task<string> _loading;

    public string url;
    public bool toolBarShow;
    public bool bouncesEnable;
    public bool IsVisible { get; private set; }
    public string CurrentUrl { get; private set; }

    public static void SetUserAgent(string userAgent) { _userAgent = userAgent; }

    public void SetHeaderField(string key, string value)
    {
        if (value == null) _headers.Remove(key);
        else _headers[key] = value;
    }

    /// <summary>Starts loading url; a load still running is dropped.</summary>
    public void Load()
    {
        string target = url;
        var headers = new Dictionary<string, string>(_headers);
        string agent = _userAgent;
        _loading = Task.Run(() => Fetch(target, headers, agent));
    }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        IsVisible = true;
        if (finishAction != null) finishAction();
    }

    /// <summary>Stand-in only: the player pressing the close button; the view hides if the handlers agree.</summary>
    public bool RequestClose()
    {
        var handler = OnWebViewShouldClose;
        bool close = handler == null || handler(this);
        if (close) IsVisible = false;
        return close;
    }

    private void Update()
    {
        var loading = _loading;
        if (loading == null || !loading.IsCompleted) return;
        _loading = null;
        if (loading.IsFaulted)
        {
            var failed = OnLoadComplete;
            if (failed != null) failed(this, false, loading.Exception.GetBaseException().Message);
            return;
        }
        CurrentUrl = loading.Result;
        if (CurrentUrl.StartsWith(MessageScheme + "://", StringComparison.OrdinalIgnoreCase))
        {
            var received = OnReceivedMessage;
            if (received != null) received(this, new UniWebViewMessage(CurrentUrl));
            return;
        }
        var complete = OnLoadComplete;
        if (complete != null) complete(this, true, null);
    }

    private static async Task<string> Fetch(string address, Dictionary<string, string> headers, string userAgent)
    {
        using (var handler = new HttpClientHandler { AllowAutoRedirect = false })
        using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
        {
            if (!string.IsNullOrEmpty(userAgent)) client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
            foreach (var pair in headers) client.DefaultRequestHeaders.TryAddWithoutValidation(pair.Key, pair.Value);
            var current = new Uri(address);
            for (int i = 0; i < MaxRedirects; i++)
            {
                using (var response = await client.GetAsync(current).ConfigureAwait(false))
                {
                    int status = (int)response.StatusCode;
                    if (status < 300 || status >= 400 || response.Headers.Location == null)
                        return current.OriginalString;
                    var next = response.Headers.Location.IsAbsoluteUri ? response.Headers.Location : new Uri(current, response.Headers.Location);
                    if (next.Scheme != Uri.UriSchemeHttp && next.Scheme != Uri.UriSchemeHttps)
                        return next.OriginalString;
                    current = next;
                }
            }
            throw new HttpRequestException("Too many redirects");
        }
    }
}
