/*
 * Callback that receives a SignalR connection once it has connected.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);
}
