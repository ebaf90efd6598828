/*
 * SignalR connection states; Initial is member 0 and so the default, and Closed is the last
 * member.
 */
namespace BestHTTP.SignalR
{
    /// <summary>
    /// Possible states of a SignalR connection.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }
}
