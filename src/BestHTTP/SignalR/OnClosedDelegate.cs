/*
 * Callback that receives a SignalR connection once it has closed.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);
}
