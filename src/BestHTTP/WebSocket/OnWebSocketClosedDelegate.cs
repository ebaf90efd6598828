/*
 * Callback that receives a WebSocket with its close code and message.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
}
