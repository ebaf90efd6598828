using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions
{
    /// <summary>
    /// Common interface that every WebSocket extensions must implement.
    /// </summary>
    public interface IExtension
    {
        /// <summary>
        /// Called when adding this extension to a request.
        /// </summary>
        void AddNegotiation(HTTPRequest request);

        /// <summary>
        /// Called when parsing a server response and its returning true if it found and successfully parsed the extension's negotiation responses.
        /// </summary>
        bool ParseNegotiation(WebSocketResponse resp);

        /// <summary>
        /// Called when reserving a header for the frame. Note: Not all available bit is returned in the byte, only the 3 MSB!
        /// </summary>
        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);

        /// <summary>
        /// Called when encoding a WebSocketFrame.
        /// </summary>
        byte[] Encode(WebSocketFrame writer);

        /// <summary>
        /// Called when decoding frames. header parameter contains the 3 MSB only!
        /// </summary>
        byte[] Decode(byte header, byte[] data);
    }
}
