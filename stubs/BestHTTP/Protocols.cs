// Stand-in for the BestHTTP classes (paid Unity HTTP asset) that the in-tree BestHTTP fragment names in its delegates
// and interfaces (ConnectionBase; ServerSentEvents EventSource/Message; SignalR Connection, Hub, messages, transports;
// SocketIO Socket/Packet; WebSocket, WebSocketResponse, frames). The app itself calls none of them, so they are bare
// types that connect to nothing.
using System;
using BestHTTP.SignalR.Hubs;
using BestHTTP.SignalR.Messages;

namespace BestHTTP
{
	/// <summary>A connection to a server (BestHTTP keeps these in a pool); here only a name for the fragment.</summary>
	public abstract class ConnectionBase
	{
	}
}

namespace BestHTTP.ServerSentEvents
{
	/// <summary>A server-sent events stream; never connects here.</summary>
	public sealed class EventSource
	{
		public States State { get; private set; }
	}

	/// <summary>One server-sent event.</summary>
	public sealed class Message
	{
		public string Id { get; set; }
		public string Event { get; set; }
		public string Data { get; set; }
	}
}

namespace BestHTTP.SignalR
{
	/// <summary>A SignalR connection; never connects here.</summary>
	public sealed class Connection
	{
		public ConnectionStates State { get; private set; }
	}
}

namespace BestHTTP.SignalR.Hubs
{
	/// <summary>A SignalR hub bound to a connection; sends nothing here.</summary>
	public class Hub : IHub
	{
		public Connection Connection { get; set; }

		public void Close()
		{
		}

		public bool Call(ClientMessage msg)
		{
			return false;
		}

		public bool HasSentMessageId(UInt64 id)
		{
			return false;
		}

		public void OnMessage(IServerMessage msg)
		{
		}

		public void OnMethod(MethodCallMessage msg)
		{
		}
	}
}

namespace BestHTTP.SignalR.Messages
{
	/// <summary>A method call the client sends to a hub.</summary>
	public sealed class ClientMessage
	{
	}

	public sealed class MethodCallMessage
	{
	}

	public sealed class FailureMessage
	{
	}

	public sealed class ResultMessage
	{
	}

	public sealed class ProgressMessage
	{
	}
}

namespace BestHTTP.SignalR.Transports
{
	public enum TransportStates
	{
		Initial,
		Connecting,
		Reconnecting,
		StartRequest,
		Started,
		Closing,
		Closed
	}

	/// <summary>A SignalR transport; never connects here.</summary>
	public abstract class TransportBase
	{
	}
}

namespace BestHTTP.SocketIO
{
	/// <summary>A Socket.IO socket; never connects here.</summary>
	public sealed class Socket
	{
	}

	/// <summary>A Socket.IO packet.</summary>
	public sealed class Packet
	{
	}
}

namespace BestHTTP.WebSocket
{
	/// <summary>A WebSocket; never connects here.</summary>
	public sealed class WebSocket
	{
	}

	/// <summary>The response that upgraded a request to a WebSocket.</summary>
	public sealed class WebSocketResponse
	{
	}
}

namespace BestHTTP.WebSocket.Frames
{
	/// <summary>A frame to send.</summary>
	public sealed class WebSocketFrame
	{
	}

	/// <summary>A received frame.</summary>
	public sealed class WebSocketFrameReader
	{
	}
}
