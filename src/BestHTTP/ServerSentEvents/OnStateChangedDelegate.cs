/*
 * Callback that receives an event source with its previous and new state.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);      
}
