/*
 * Callback that receives a WebSocket and the bytes of a binary message.
 */
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
}
