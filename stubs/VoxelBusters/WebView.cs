// Stand-in for VoxelBusters Cross Platform Native Plugins (VoxelBusters.NativePlugins): WebView, as a headless page loader with no screen.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// LoadRequest fetches the page over HTTP, following redirects (a redirect to another scheme
    /// ends the load there), and URL becomes the address reached, fragment included. The outcome
    /// is raised on the main thread from Update: DidFinishLoadEvent, or DidFailLoadWithErrorEvent
    /// when the page cannot be reached. Nothing is drawn and no script runs.
    /// </summary>
    public class WebView : MonoBehaviour
    {
        public delegate void WebViewEvent(WebView webview);
        public delegate void WebViewFailedLoad(WebView webview, string error);

        public static event WebViewEvent DidFinishLoadEvent;
        public static event WebViewFailedLoad DidFailLoadWithErrorEvent;

        private const int MaxRedirects = 20;
        private CookieContainer _cookies = new CookieContainer();
        private Task<string> _loading;

        public bool AutoShowOnLoadFinish;
        public string URL { get; private set; }
        public bool IsVisible { get; private set; }
        public readonly List<string> EvaluatedScripts = new List<string>();

        /// <summary>Starts loading the page; a load still running is dropped.</summary>
        public void LoadRequest(string url)
        {
            URL = url;
            var cookies = _cookies;
            _loading = Task.Run(() => Fetch(url, cookies));
        }

        public void Show() { IsVisible = true; }
        public void Hide() { IsVisible = false; }

        /// <summary>Drops the cookies and anything cached from earlier loads.</summary>
        public void ClearCache() { _cookies = new CookieContainer(); }

        /// <summary>Kept in EvaluatedScripts; there is no page script engine to run it.</summary>
        public void EvaluateJavaScriptFromString(string javaScript) { EvaluatedScripts.Add(javaScript); }

        private void Update()
        {
            var loading = _loading;
            if (loading == null || !loading.IsCompleted) return;
            _loading = null;
            if (loading.IsFaulted)
            {
                Exception e = loading.Exception.GetBaseException();
                var failed = DidFailLoadWithErrorEvent;
                if (failed != null) failed(this, e.Message);
                return;
            }
            URL = loading.Result;
            if (AutoShowOnLoadFinish) Show();
            var finished = DidFinishLoadEvent;
            if (finished != null) finished(this);
        }

        private static async Task<string> Fetch(string url, CookieContainer cookies)
        {
            using (var handler = new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = cookies })
            using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) })
            {
                var current = new Uri(url);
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
}
