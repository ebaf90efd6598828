/*
 * Callback that receives a SignalR connection with its old and new state.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
