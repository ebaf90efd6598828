namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// A general event type for events where just a message need to know about.
    /// </summary>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
}
