/*
 * Socket.IO transport kinds; Polling is member 0, the default.
 */
namespace BestHTTP.SocketIO.Transports
{
	public enum TransportTypes
	{
		Polling,	//polling tranport
		WebSocket,	//persistent transport
	}
}
