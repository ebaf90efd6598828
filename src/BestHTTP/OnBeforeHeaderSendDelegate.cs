namespace BestHTTP
{
    /// <summary>
    /// A delegate that will be called before the headers of a request are sent.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
}
