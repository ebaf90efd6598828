namespace BestHTTP.SocketIO.Events
{
	/// <summary>
	/// Function template for event callbacks.
	/// </summary>
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
