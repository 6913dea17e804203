/*
 * Reasons a request is retried: none, reconnect, or authentication directly or through a proxy.
 */
namespace BestHTTP
{
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
