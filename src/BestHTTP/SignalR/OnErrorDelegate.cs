/*
 * Callback that receives a SignalR connection and its error text.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnErrorDelegate(Connection connection, string error);
}
