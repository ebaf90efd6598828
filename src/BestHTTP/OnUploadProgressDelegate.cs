namespace BestHTTP
{
    /// <summary>
    /// A delegate that will be called when a request can signal that it has some new content uploaded.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

}
