/*
 * Callback that receives a WebSocket once it has opened.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
