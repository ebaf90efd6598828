using System;

namespace BestHTTP
{
    /// <summary>
    /// Delegate used when a request is going to be redirected. Should return true if the plugin can redirect to the uri, false otherwise.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
