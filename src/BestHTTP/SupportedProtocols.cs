namespace BestHTTP
{
    /// <summary>
    /// These are the protocols that Best HTTP/2 can handle.
    /// </summary>
    public enum SupportedProtocols : int
    {
        /// <summary>
        /// Unknown is zero, so a default value matches no real protocol.
        /// </summary>
        Unknown = 0,

        HTTP = 1,
        WebSocket = 2,
        ServerSentEvents = 3
    }
}
