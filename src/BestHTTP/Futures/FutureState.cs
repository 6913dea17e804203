/*
 * Future states: pending, processing, then success or error.
 */
namespace BestHTTP.Futures
{
    public enum FutureState
    {
        Pending,
        Processing,
        Success,
        Error
    }
}
