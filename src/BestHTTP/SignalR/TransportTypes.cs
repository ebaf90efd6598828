/*
 * SignalR transports: WebSocket, server-sent events or long polling.
 */
using BestHTTP.Extensions;

namespace BestHTTP.SignalR
{
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll,
    }
}
