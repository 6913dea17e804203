/*
 * SignalR Core transport kinds; WebSocket is the only member.
 */
namespace BestHTTP.SignalRCore
{
    public enum TransportTypes
    {
        WebSocket
    }
}
