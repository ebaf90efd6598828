/*
 * A hub message that exposes the 64-bit invocation id identifying it.
 */
using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        UInt64 InvocationId { get; }
    }
}
