// Stand-in for BestHTTP's HTTPResponse: the answer to a request that reached the server.
namespace BestHTTP
{
    /// <summary>
    /// The body is read whole, whatever the status code.
    /// </summary>
    public class HTTPResponse
    {
        public string DataAsText { get; private set; }

        internal HTTPResponse(string dataAsText) { DataAsText = dataAsText; }
    }
}
