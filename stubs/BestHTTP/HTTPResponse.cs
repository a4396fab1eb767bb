// Stand-in for BestHTTP's HTTPResponse: the answer to a request that reached the server.
namespace BestHTTP
{
    /// <summary>
    /// The body is read whole, whatever the status code; IsSuccess is true for a status of 200 to 299
    /// or 304, as in the library.
    /// </summary>
    public class HTTPResponse
    {
        public string DataAsText { get; private set; }
        public bool IsSuccess { get; private set; }

        internal HTTPResponse(string dataAsText, bool isSuccess) { DataAsText = dataAsText; IsSuccess = isSuccess; }
    }
}
