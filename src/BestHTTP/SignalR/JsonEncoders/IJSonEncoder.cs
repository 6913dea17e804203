using System.Collections.Generic;

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Covering json encode/decode methods.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// DecodeMessage returns a string-keyed dictionary, so callers look up fields by key.
        /// </summary>
        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);
    }
}
