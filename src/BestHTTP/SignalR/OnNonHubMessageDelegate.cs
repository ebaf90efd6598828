/*
 * Callback that receives a connection and message data not bound to a hub.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
}
