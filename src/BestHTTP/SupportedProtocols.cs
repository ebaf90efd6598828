/*
 * Names the protocol a connection speaks; Unknown is member 0, the default.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }   
}
