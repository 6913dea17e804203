namespace BestHTTP.Forms
{
    /// <summary>
    /// Defines how to construct and send the request's data.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// If the request have fields then UrlEncoded will be used, if it have at least one Binary
        /// then it'll switch to Multipart.
        /// </summary>
        Automatic,

        /// <summary>
        /// The data will be sent in [this]=[that] format.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Every field will be a separate Multipart section.
        /// </summary>
        Multipart,

        /// <summary>
        /// Sends the content in JSon format. In this case, there must be one, and only one Raw field in the request.
        /// </summary>
        RawJSon,

        /// <summary>
        /// Unity specific form.
        /// </summary>
        Unity
    }
}
