/*
 * Records why a request is retried, if at all: to reconnect or to authenticate.
 */
namespace BestHTTP
{
    /// <summary>
    /// The done causes of retry an HTTPRequest.
    /// </summary>
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
