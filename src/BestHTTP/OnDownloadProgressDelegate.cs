/*
 * Progress callback signature carrying the request plus downloaded and total counts as int.
 */
namespace BestHTTP
{
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
}
