/*
 * Transport states from Initial through Connecting and Connected to Closing, Failed or Closed.
 */
namespace BestHTTP.SignalRCore
{
    public enum TransportStates
    {
        Initial,
        Connecting,
        Connected,
        Closing,
        Failed,
        Closed
    }
}
