using System.Collections.Generic;

namespace BestHTTP.SocketIO.JsonEncoders
{
    /// <summary>
    /// Covering json encode/decode methods.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Decode returns a list because a Socket.IO event arrives as an array holding the event
        /// name and its arguments.
        /// </summary>
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}
