/*
 * Callback that receives a WebSocket and a text reason for an error.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
}
