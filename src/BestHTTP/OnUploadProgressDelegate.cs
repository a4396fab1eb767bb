/*
 * Progress callback signature with uploaded and total counts as long, unlike the int-based
 * download callback.
 */
namespace BestHTTP
{
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
}
