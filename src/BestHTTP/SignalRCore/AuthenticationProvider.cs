/*
 * Success and failure callbacks for a SignalR Core authentication provider, failure carrying a
 * reason.
 */
namespace BestHTTP.SignalRCore
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
