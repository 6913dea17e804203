/*
 * A plain property bag for a web view navigation request and its result, with no behavior of its
 * own.
 */
using System;

namespace com.calroRix.VkUnityPlugin
{
    public class WebViewRequest
    {
        public WebViewRequest()
        {

        }

        public string NavigateToUrl { get; set; }
        public string CloseWhenNavigatedToUrl { get; set; }
        public Action<WebViewRequest> CallbackAction { get; set; }
        public WebViewError Error { get; set; }
        public string LastUrlWithParams { get; set; }
    }
}
