/*
 * Socket.IO transport states; Connecting is member 0, the default.
 */
namespace BestHTTP.SocketIO.Transports
{
	public enum TransportStates
	{
		Connecting,
		Opening,
		Open,
		Closed,
		Paused
	}
}
