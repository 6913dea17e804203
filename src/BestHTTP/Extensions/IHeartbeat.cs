using System;


namespace BestHTTP.Extensions
{
    /// <summary>
    /// Classes that want to receive heartbeat update should implement this interface and register theirselves in the manager.
    /// <see cref="HeartbeatManager"/>
    /// </summary>
    public interface IHeartbeat
    {
        /// <summary>
        /// Called on each heartbeat tick with a TimeSpan argument.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
