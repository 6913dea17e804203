/*
 * Callback taking the hub and the server's method call message.
 */
namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallCallbackDelegate(Hub hub, Messages.MethodCallMessage methodCall);
}
