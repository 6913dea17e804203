namespace BestHTTP.Authentication
{
    /// <summary>
    /// List of supported authentication types.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown authentication type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Basic authentication.
        /// </summary>
        Basic,

        /// <summary>
        /// Digest authentication.
        /// </summary>
        Digest
    }
}
