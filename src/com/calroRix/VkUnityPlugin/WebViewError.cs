/*
 * Sorts a web view failure message into one of three fixed error types and keeps the URL that
 * failed.
 */
namespace com.calroRix.VkUnityPlugin
{
    /// <summary>
    /// A closed set of instances, compared by reference. The explicit string cast returns the
    /// display name.
    /// </summary>
    public sealed class WebViewErrorType
    {
        public static readonly WebViewErrorType CanceledByUser = new WebViewErrorType(1, "Canceled by user");
        public static readonly WebViewErrorType NetworkError = new WebViewErrorType(3, "Network error");
        public static readonly WebViewErrorType UknownError = new WebViewErrorType(4, "Undefined error");

        private readonly string name;
        private readonly int value;

        private WebViewErrorType(int value, string name)
        {
            this.name = name;
            this.value = value;
        }

        public static explicit operator string(WebViewErrorType h)
        {
            return h.name;
        }
    }

    public class WebViewError
    {
        public WebViewError(string url, string error)
        {
            FailedUrl = url;
            // Uses a case-sensitive substring match. For example, "Network error: timeout" gives
            // NetworkError. A message matching neither phrase keeps UknownError from the field
            // initializer, which runs before this body. A null error throws.
            if (error.Contains("Canceled by user"))
                ErrorType = WebViewErrorType.CanceledByUser;
            else if (error.Contains("Network error"))
                ErrorType = WebViewErrorType.NetworkError;
        }

        public WebViewErrorType ErrorType = WebViewErrorType.UknownError;

        public string FailedUrl { get; set; }
    }
}
