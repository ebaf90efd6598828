/*
 * A hub bound to a SignalR connection that sends client calls, checks the ids of sent messages,
 * and receives server messages and method calls.
 */
using System;

using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public interface IHub
    {
        Connection Connection
        {
            get;
            set;
        }

        void Close();
        bool Call(ClientMessage msg);
        bool HasSentMessageId(UInt64 id);

        void OnMessage(IServerMessage msg);
        void OnMethod(MethodCallMessage msg);
    }
}
