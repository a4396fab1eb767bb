/*
 * Callback signature given the original request, its response and a target Uri; it returns a bool.
 */
using System;

namespace BestHTTP
{
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
