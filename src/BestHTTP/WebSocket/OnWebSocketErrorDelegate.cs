/*
 * Callback that receives a WebSocket and the exception that occurred.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
}
