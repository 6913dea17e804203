/*
 * Whether a transport carries binary or text data.
 */
namespace BestHTTP.SignalRCore
{
    public enum TransferModes
    {
        Binary,
        Text
    }
}
