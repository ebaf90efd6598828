/*
 * Callback that adjusts an HTTP request of a given SignalR request type.
 */
using BestHTTP.SignalR.Transports;

namespace BestHTTP.SignalR
{
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
