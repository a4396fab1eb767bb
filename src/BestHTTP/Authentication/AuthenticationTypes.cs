namespace BestHTTP.Authentication
{
    /// <summary>
    /// Http authentication types that the plugin supports.
    /// </summary>
    public enum AuthenticationTypes : int
    {
        /// <summary>
        /// Unknown is zero and is the default value.
        /// </summary>
        Unknown,

        // http://tools.ietf.org/html/rfc2617#section-2
        Basic,

        // http://tools.ietf.org/html/rfc2617#section-3
        Digest,
    }
}
