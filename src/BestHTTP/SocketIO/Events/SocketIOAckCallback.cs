using System;

namespace BestHTTP.SocketIO.Events
{
	/// <summary>
	/// Type of the acknowledge callback.
	/// </summary>
	public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
