// Stand-in for BestHTTP's HTTPRequestStates (the rest of the library's enums are in src/BestHTTP).
namespace BestHTTP
{
    /// <summary>
    /// Where a request is in its life; the callback sees one of the final five.
    /// </summary>
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
