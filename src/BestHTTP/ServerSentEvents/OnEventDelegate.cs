/*
 * Callback that receives an event source and one message it delivered.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
}
