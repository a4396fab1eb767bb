/*
 * Callback signature receiving a finished request and the HTTPResponse paired with it.
 */
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
