using System;

namespace BestHTTP
{
    /// <summary>
	/// Delegate used in a HostConnection object to let its owner [HostRequest] 
	/// a request process connection closed state change.
	/// </summary>
	internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);	
}
