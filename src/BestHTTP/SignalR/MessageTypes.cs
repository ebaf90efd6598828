/*
 * Kinds of SignalR server message, from keep-alives that carry no data to batched, result,
 * failure, method-call and progress messages; the member comments list the fields each one
 * carries.
 */
namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive,      // No data
        Data,           // Data[2]: for method: call, state changed, progress
                        // Data[5]: data for a call(ID, S, M, A, I)
        Multiple,       // Several messages packed in one
        Result,         // Has I, R function return value and state changed (G, H, M, R)
        Failure,        // An error occured (E, I, S)
        MethodCall,
        Progress        // Current progress i [0..1]
    }
}
