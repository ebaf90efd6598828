namespace BestHTTP
{
    /// <summary>
    /// A delegate that will be called when a response can signal that it has some new content downloaded.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
}
