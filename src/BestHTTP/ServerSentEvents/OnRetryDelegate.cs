/*
 * Callback that takes an event source and returns a bool about retrying.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate bool OnRetryDelegate(EventSource eventSource);
}
