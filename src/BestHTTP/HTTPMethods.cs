namespace BestHTTP
{
    /// <summary>
    /// Http methods that the plugin can handle.
    /// </summary>
    public enum HTTPMethods : byte
    {
        /// <summary>
        /// Byte-backed; Get is zero and therefore the default method.
        /// </summary>
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
